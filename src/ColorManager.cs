/*
 * Keeps the domino color choice. It shows the picked swatch in colorImage, applies a chosen color
 * to the selected domino or else stores it as the default, and maps 1-based color numbers to
 * dominoMaterials. Swatches are found by scene object name "Color N", and the first child's Image
 * of that object supplies the color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour
{
    public int selectedColor = 1;
    public Animator colorAnimator;
    public Material[] dominoMaterials;
    public Image colorImage;
    bool isShowing = false;

    // Use this for initialization
    void Start()
    {
        // Overrides the inspector default of 1, so color 8 is the starting choice; SetColor only
        // updates the preview image.
        selectedColor = 8;
        SetColor(selectedColor);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowColors()
    {
        DominoManager.Click();

        if (isShowing)
        {
            colorAnimator.SetBool("Show", false);
        }
        else
        {
            colorAnimator.SetBool("Show", true);
        }

        isShowing = !isShowing;
    }

    public void SetColor(int c)
    {
        print(string.Format("Set Color: {0}", c));
        if (c < 1)
            return;

        Image selected = GameObject.Find(string.Format("Color {0}", c)).transform.GetChild(0).GetComponent<Image>();
        colorImage.color = selected.color;
    }

    public void SelectColor(int c)
    {
        DominoManager.Click();

        Image selected = GameObject.Find(string.Format("Color {0}", c)).transform.GetChild(0).GetComponent<Image>();
        colorImage.color = selected.color;
        GameObject sgo = DominoManager.dm.selectedDomino;

        if (sgo != null)
        {
            sgo.GetComponent<DominoScript>().SetColor(c);
        }
        else
        {
            // With no domino selected, the choice becomes the default that GetSelectedMaterial
            // returns.
            selectedColor = c;
        }

        ShowColors();
    }

    public Material GetSelectedMaterial()
    {
        // Numbers are 1-based, so selectedColor 8 reads dominoMaterials[7].
        return dominoMaterials[selectedColor - 1];
    }

    public Material GetMaterial(int n)
    {
        return dominoMaterials[n - 1];
    }
}
