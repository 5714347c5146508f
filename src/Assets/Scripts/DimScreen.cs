/*
 * A screen-dimming overlay reached through the static instance set in Awake. Alpha sets the
 * material to black with that transparency, while Colour reads or writes the material colour
 * directly.
 */
using UnityEngine;

public class DimScreen : MonoBehaviour 
{
    public static DimScreen instance;
    float alpha =0;
    Color colour = Color.black;

    public float Alpha
    {
        get
        {
            // Returns the last value set through Alpha; changes made through Colour do not update
            // it.
            return alpha;
        }
        set
        {
            alpha = value;
            colour = Color.black;
            colour.a = alpha;
            renderer.material.color = colour;
        }
    }

    public Color Colour
    {
        get
        {
            return renderer.material.color;
        }
        set
        {
            renderer.material.color = value;
        }
    }

    void Awake()
    {
        instance = this;
    }
}
