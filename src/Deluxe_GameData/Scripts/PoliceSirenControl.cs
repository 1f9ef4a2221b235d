/*
 * Flashes a police light bar through a fixed eight-step cycle. Start finds the left and right lamp
 * materials among the child renderers by their instance names. Update advances one step each time
 * the accumulated frame time exceeds onMaxCount. Each step switches the red and blue light objects
 * on or off and sets the materials' _Color and _ReflectColor to lit or dim values. Steps 0 to 3
 * flash red twice, steps 4 to 7 flash blue twice, and the pauses after steps 3 and 7 last twice as
 * long.
 */
using UnityEngine;

public class PoliceSirenControl : MonoBehaviour
{
    public GameObject redLight;
    public GameObject blueLight;
    private Material redLightMat;
    private Material blueLightMat;

    /// <summary>
    /// Seconds accumulated since the last step.
    /// </summary>
    private float onCount = 0;
    /// <summary>
    /// Duration of the current step. It resets to 0.075 on every step, and steps 3 and 7 raise it
    /// to 0.15 to open a gap between the colour bursts.
    /// </summary>
    private float onMaxCount = 0.075f;
    /// <summary>
    /// Index of the next step to apply, from 0 to 7.
    /// </summary>
    private int count = 0;

    private Color onColor;
    private Color offColor;

    private Color onRColor;
    private Color offRColor;

	// Use this for initialization
	void Start()
    {
        onColor = new Color(1, 1, 1, 1);
        offColor = new Color(0.1f, 0.1f, 0.1f, 1);

        // The reflect colours are separate from the main colours, so lit and dim lamps also differ
        // in _ReflectColor.
        onRColor = new Color(0.65f, 0.65f, 0.65f, 1);
        offRColor = new Color(0.25f, 0.25f, 0.25f, 1);

        MeshRenderer[] meshRenders = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < meshRenders.Length; i++)
        {
            for (int j = 0; j < meshRenders[i].materials.Length; j++)
            {
                // The names are read from the instanced materials, which carry the " (Instance)"
                // suffix. The stored reference, however, is the shared material at the same index,
                // so colour changes reach every renderer using that asset. If several matches
                // exist, the last one wins.
                if (meshRenders[i].materials[j].name.Equals("policeLampLeftMat (Instance)"))
                {
                    redLightMat = meshRenders[i].sharedMaterials[j];
                }

                if (meshRenders[i].materials[j].name.Equals("policeLampRightMat (Instance)"))
                {
                    blueLightMat = meshRenders[i].sharedMaterials[j];
                }
            }
        }
	}
	
    // Update is called once per frame
	void Update()
    {
        // If either lamp material was not found, the lights never flash.
        if (!redLightMat || !blueLightMat)
        {
            return;
        }

	    onCount += Time.deltaTime;
        // At 60 fps (deltaTime about 0.0167), a step fires after 5 frames, at about 0.083 s.
        // Resetting onCount to 0 discards the overshoot, so real steps run slightly longer than
        // onMaxCount.
        if (onCount > onMaxCount)
        {
            onCount = 0;
            // The reset comes before the switch so that steps 3 and 7 can override it for the next
            // wait.
            onMaxCount = 0.075f;

            switch (count)
            {
                case 0:
                    redLight.SetActive(true);

                    redLightMat.SetColor("_Color", onColor);
                    redLightMat.SetColor("_ReflectColor", onRColor);

                    blueLight.SetActive(false);

                    blueLightMat.SetColor("_Color", offColor);
                    blueLightMat.SetColor("_ReflectColor", offRColor);
                    break;

                case 1:
                    redLight.SetActive(false);

                    redLightMat.SetColor("_Color", offColor);
                    // When red is off, its reflect colour uses offColor (0.1), while blue's off
                    // reflect colour uses offRColor (0.25).
                    redLightMat.SetColor("_ReflectColor", offColor);

                    blueLight.SetActive(false);

                    blueLightMat.SetColor("_Color", offColor);
                    blueLightMat.SetColor("_ReflectColor", offRColor);
                    break;

                case 2:
                    redLight.SetActive(true);

                    redLightMat.SetColor("_Color", onColor);
                    redLightMat.SetColor("_ReflectColor", onRColor);

                    blueLight.SetActive(false);

                    blueLightMat.SetColor("_Color", offColor);
                    blueLightMat.SetColor("_ReflectColor", offRColor);
                    break;

                case 3:
                    redLight.SetActive(false);

                    redLightMat.SetColor("_Color", offColor);
                    redLightMat.SetColor("_ReflectColor", offColor);

                    blueLight.SetActive(false);

                    blueLightMat.SetColor("_Color", offColor);
                    blueLightMat.SetColor("_ReflectColor", offRColor);
                    onMaxCount = 0.15f;
                    break;

                case 4:
                    redLight.SetActive(false);

                    redLightMat.SetColor("_Color", offColor);
                    redLightMat.SetColor("_ReflectColor", offColor);

                    blueLight.SetActive(true);

                    blueLightMat.SetColor("_Color", onColor);
                    blueLightMat.SetColor("_ReflectColor", onRColor);
                    break;

                case 5:
                    redLight.SetActive(false);

                    redLightMat.SetColor("_Color", offColor);
                    redLightMat.SetColor("_ReflectColor", offColor);

                    blueLight.SetActive(false);

                    blueLightMat.SetColor("_Color", offColor);
                    blueLightMat.SetColor("_ReflectColor", offRColor);
                    break;

                case 6:
                    redLight.SetActive(false);

                    redLightMat.SetColor("_Color", offColor);
                    redLightMat.SetColor("_ReflectColor", offColor);

                    blueLight.SetActive(true);

                    blueLightMat.SetColor("_Color", onColor);
                    blueLightMat.SetColor("_ReflectColor", onRColor);
                    break;

                case 7:
                    redLight.SetActive(false);

                    redLightMat.SetColor("_Color", offColor);
                    redLightMat.SetColor("_ReflectColor", offColor);

                    blueLight.SetActive(false);

                    blueLightMat.SetColor("_Color", offColor);
                    blueLightMat.SetColor("_ReflectColor", offRColor);
                    onMaxCount = 0.15f;
                    break;
            }

            count++;
            // Wraps back to step 0 after step 7, repeating the cycle indefinitely.
            if (count > 7)
            {
                count = 0;
            }
        }
	}
}
