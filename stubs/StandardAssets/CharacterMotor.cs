// Stand-in for the engine's standard-asset CharacterMotor: moves its object along inputMoveDirection on the ground plane.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public float maxForwardSpeed = 10f;
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump;

    void Update()
    {
        Vector3 move = new Vector3(inputMoveDirection.x, 0, inputMoveDirection.z);
        if (move.sqrMagnitude > 1) move = move.normalized;
        transform.position += move * maxForwardSpeed * Time.deltaTime;
    }
}
