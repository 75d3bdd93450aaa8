/*
 * Names four room states: no conflict, battle, capturing and captured.
 */
using UnityEngine;

public enum RoomStatus { NO_CONFLICT, BATTLE, CAPTURING, CAPTURED };
