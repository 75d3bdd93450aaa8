/*
 * Names three sides: none, side A and side B; each map room stores one as its controller.
 */
using UnityEngine;

public enum Team { NO_TEAM, SIDE_A, SIDE_B };
