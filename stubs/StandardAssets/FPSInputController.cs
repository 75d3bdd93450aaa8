// Stand-in for the engine's standard-asset FPSInputController: hands the Horizontal/Vertical axes to the CharacterMotor.
using UnityEngine;

public class FPSInputController : MonoBehaviour
{
    void Update()
    {
        CharacterMotor motor = GetComponent<CharacterMotor>();
        motor.inputMoveDirection = transform.rotation * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        motor.inputJump = Input.GetButton("Jump");
    }
}
