/*
 * Builds a 256 by 1 float texture of Mitchell–Netravali weights for the four taps of bicubic
 * filtering and publishes it to all shaders as _KernelBicubic. Nothing runs automatically;
 * GenerateTexture must be called, in edit mode or in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GenerateKernelTexture : MonoBehaviour
{
    public Texture2D exportTexture;
    private int width = 256;
    private int height = 1;

    private float B = 1.0f / 3.0f;
    private float C = 1.0f / 3.0f;

    //mitchell netravali reconstruction filter function
    float MitchellNetravali(float x, float B, float C)
    {
        float ax = Mathf.Abs(x);
        if (ax < 1)
        {
            return ((12 - 9 * B - 6 * C) * ax * ax * ax + (-18 + 12 * B + 6 * C) * ax * ax + (6 - 2 * B)) / 6.0f;
        }
        else if ((ax >= 1) && (ax < 2))
        {
            return ((-B - 6 * C) * ax * ax * ax + (6 * B + 30 * C) * ax * ax + (-12 * B - 48 * C) * ax + (8 * B + 24 * C)) / 6.0f;
        }
        else
        {
            return 0;
        }
    }

    public void GenerateTexture()
    {
        GenerateWeightTexture(width, B, C);
    }

    // pre-calculate weights, for more advanced (slower) reconstruction filters
    void GenerateWeightTexture(int size, float B, float C)
    {
        Color[] textureData = new Color[width];
        for (int i = 0; i < width; ++i)
        {
            // x is the fractional offset from 0 to 1; r, g, b and a hold the weights of the taps
            // at distances x+1, x, 1−x and 2−x. At x = 0 they are B/6, (6−2B)/6, B/6 and 0, here
            // .056, .889, .056 and 0, which sum to 1.
            float x = ((float)i) / (width - 1);
            textureData[i].r = MitchellNetravali(x + 1.0f, B, C);
            textureData[i].g = MitchellNetravali(x, B, C);
            textureData[i].b = MitchellNetravali(1.0f - x, B, C);
            textureData[i].a = MitchellNetravali(2.0f - x, B, C);
        }
        // A float format keeps the negative weights that occur between distances 1 and 2.
        Texture2D kernelTexture = new Texture2D(width, height, TextureFormat.RGBAFloat, false);
        kernelTexture.wrapMode = TextureWrapMode.Clamp;
        kernelTexture.name = "bicubicKernel";
        kernelTexture.SetPixels(textureData);
        kernelTexture.Apply();
        exportTexture = kernelTexture;
        Shader.SetGlobalTexture("_KernelBicubic", exportTexture);
    }

    void Start()
    {
    }
}
