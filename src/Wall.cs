/*
 * Names the six hexagon walls A to F; WALL_NUM, which is six, sizes the per-wall arrays.
 */
using UnityEngine;

public enum Wall { WALL_A, WALL_B, WALL_C, WALL_D, WALL_E, WALL_F, WALL_NUM };
