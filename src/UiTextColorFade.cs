using UnityEngine;
using UnityEngine.UI;
using TMPro;

//script for making the menu buttons flash
public class UiTextColorFade : MonoBehaviour
{
    //colors to fade between
    public Color firstColor;
    public Color secondColor;

    //Curve for how the color will be changed
    public AnimationCurve fadeCurve;

    //all diferent types of text components
    private Text text;

    private Image image;

    private TextMeshProUGUI textMeshPro;
    

    // Start is called before the first frame update
    void Start()
    {
        // Only the first component found is driven: Text, then Image, then TextMeshProUGUI.
        text = GetComponent<Text>();

        if (text == null)
        {
            image = GetComponent<Image>();

            if(image == null)
            {
                textMeshPro = GetComponent<TextMeshProUGUI>();
            }
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        //ping pong causes the value to go from 0 -> 1 -> 0 -> and then repeats itself over and over again
        float value = Mathf.PingPong(Time.time, 1);

        if(text != null)
        {
            text.color = Color.Lerp(firstColor, secondColor, fadeCurve.Evaluate(value));
        }

        else if(image !=  null)
        {
            image.color = Color.Lerp(firstColor, secondColor, fadeCurve.Evaluate(value));
        }

        //changes the vlaue of the font glow thickness
        else if(textMeshPro != null)
        {
            // This writes the shared material, so every text using it glows together, and the
            // change persists on the asset.
            textMeshPro.fontSharedMaterial.SetFloat(ShaderUtilities.ID_GlowPower, fadeCurve.Evaluate(value));
        }
    }
}
