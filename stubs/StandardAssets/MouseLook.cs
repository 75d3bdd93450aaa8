// Stand-in for the engine's standard-asset MouseLook: turns its object by the Mouse X / Mouse Y axes.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseXAndY, MouseX, MouseY }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15f;
    public float sensitivityY = 15f;

    void Update()
    {
        float turn = axes == RotationAxes.MouseY ? 0 : Input.GetAxis("Mouse X") * sensitivityX;
        float pitch = axes == RotationAxes.MouseX ? 0 : Input.GetAxis("Mouse Y") * sensitivityY;
        if (turn != 0 || pitch != 0)
            transform.localRotation = Quaternion.Euler(0, turn, 0) * transform.localRotation * Quaternion.Euler(-pitch, 0, 0);
    }
}
