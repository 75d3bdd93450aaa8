/*
 * Lays out the bar's child parts once in Start from an aspect-ratio factor. Each frame, in the
 * editor as well, it then stretches and shifts the child named Bar to show where progressValue
 * lies between startValue and endValue. Update relies on barObject, xScale and xPosition being set
 * in Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
	public float startValue = 0;
	public float endValue = 1;
	public float progressValue = 0;

	private GameObject barObject;
    
    // Layout values computed from the aspect ratio
    private float xPosition;
    private float xScale;
    private float normalizedAR;
    /// <summary>
    /// Maps progressValue linearly to 0..1, so 0.25 between 0 and 1 gives 0.25; the getter does not
    /// clamp, but the setter does.
    /// </summary>
    float progress
    {
        get
        {
            return (progressValue - startValue) / (endValue - startValue);
        }
        set
        {
            value = Mathf.Clamp(value, 0, 1);
            progressValue = (endValue - startValue) * value + startValue;
        }
    }

    void Start()
    {
        float AR = 1920 / 1080.0f;
        // AR is fixed at about 1.778, so this gives about 1 and the clamp keeps 1: the sides sit
        // at x = ±7 and top and bottom are scaled to 1.4.
        normalizedAR = (AR - 1.25f) / (1.777778f - 1.25f);
        normalizedAR = Mathf.Clamp(normalizedAR ,0, 1);
        foreach(Transform child in transform) {
            var childPosition = child.localPosition;
            var childScale = child.localScale;
            switch(child.name) {
                case "Left":
                    childPosition.x = -Mathf.Lerp(5, 7, normalizedAR);
                    break;
                case "Bar":
                    childPosition.x = -Mathf.Lerp(5, 7, normalizedAR);
                    break;
                case "Top":
                    childScale.x = Mathf.Lerp(1, 1.4f, normalizedAR);
                    xScale = childScale.x;
                    break;
                case "Right":
                    childPosition.x = Mathf.Lerp(5, 7, normalizedAR);
                    xPosition = childPosition.x;
                    break;
                case "Bottom":
                    childScale.x = Mathf.Lerp(1, 1.4f, normalizedAR);
                    xScale = childScale.x;
                    break;

            }
            child.localPosition = childPosition;
            child.localScale = childScale;
            if(child.name == "Bar")
                barObject = child.gameObject;
        }
    }

	void Update ()
	{
		var barPos = barObject.transform.localPosition;
		var barScale = barObject.transform.localScale;

		// At progress 0 the bar is 0.01 wide at x = -7, the left edge; at progress 1 it is 1.4
		// wide at x = 0.
		barScale.x = Mathf.Lerp (0.01f, xScale, progress);
        barPos.x = -xPosition * (1.0f - progress);

		barObject.transform.localPosition = barPos;
		barObject.transform.localScale = barScale;
	}
}
