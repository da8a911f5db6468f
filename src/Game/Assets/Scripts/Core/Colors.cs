/*
 * Palette of named colors exposed as static read-only properties; each getter builds a new
 * UnityEngine.Color on every read, and because Color is a struct, callers get their own copy to
 * change.
 */
using UnityEngine;

public class Colors
{
    /// <summary>
    /// The three-argument constructors take red, green and blue in the 0 to 1 range and leave alpha
    /// at 1, so every entry without a fourth number is fully opaque.
    /// </summary>
    public static Color white { get { return new Color(1.0f, 1.0f, 1.0f); } }
    public static Color lightGray { get { return new Color(0.7f, 0.7f, 0.7f); } }
    public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
    public static Color darkGray { get { return new Color(0.353f, 0.353f, 0.353f); } }
    public static Color black { get { return new Color(0.0f, 0.0f, 0.0f); } }
    public static Color pink { get { return new Color(1.0f, 0.3f, 0.3f); } }
    public static Color red { get { return new Color(1.0f, 0.0f, 0.0f); } }
    public static Color darkRed { get { return new Color(0.7f, 0.0f, 0.0f); } }
    public static Color green { get { return new Color(0.0f, 1.0f, 0.0f); } }
    public static Color darkGreen { get { return new Color(0.0f, 0.7f, 0.0f); } }
    public static Color blue { get { return new Color(0.0f, 0.0f, 1.0f); } }
    public static Color darkBlue { get { return new Color(0.0f, 0.0f, 0.7f); } }
    public static Color yellow { get { return new Color(1.0f, 1.0f, 0.0f); } }
    public static Color purple { get { return new Color(1.0f, 0.0f, 0.8f); } }
    public static Color turquoise { get { return new Color(0.0f, 1.0f, 1.0f); } }
    public static Color slotGray { get { return new Color(0.66f, 0.66f, 0.66f); } }
    public static Color warning { get { return new Color(1.0f, 0.7f, 0.0f); } }

    public static Color gameBlue { get { return new Color(0.3f, 0.7f, 1f); } }
    public static Color gameGreen { get { return new Color(0.565f, 0.729f, 0f); } }
    public static Color gameYellow { get { return new Color(1f, 0.6f, 0f); } }
    /// <summary>
    /// Same components as warning above (1, 0.7, 0), so the two look identical on screen.
    /// </summary>
    public static Color gameOrange { get { return new Color(1f, 0.7f, 0f); } }
    public static Color gameRed { get { return new Color(1f, 0.1f, 0.1f); } }

    public static Color cashGreen { get { return new Color(0.659f, 0.792f, 0.302f); } }
    public static Color cashLight { get { return new Color(0.933f, 1f, 0.698f); } }
    public static Color coinYellow { get { return new Color(0.91f, 0.745f, 0.282f); } }
    public static Color coinLight { get { return new Color(1f, 0.918f, 0.698f); } }

    /// <summary>
    /// The fourth argument is alpha: 0.5 here means half transparent, and the title entries below
    /// use 0.4 to 0.9.
    /// </summary>
    public static Color transparentWhite { get { return new Color(1f, 1f, 1f, 0.5f); } }
    public static Color titleWhite { get { return new Color(1f, 1f, 1f, 0.4f); } }
    public static Color titleYellow { get { return new Color(1f, 0.6f, 0.2f, 0.7f); } }
    public static Color titleRed { get { return new Color(0.6f, 0f, 0f, 0.9f); } }
    public static Color titleBlue { get { return new Color(0f, 0.784f, 1f, 0.6f); } }
    public static Color titleGreen { get { return new Color(0.475f, 0.655f, 0f, 0.6f); } }

    /// <summary>
    /// The glow entries reuse the RGB of the matching title entries and drop alpha to 0.2; for
    /// example, glowBlue is titleBlue with its alpha lowered from 0.6 to 0.2.
    /// </summary>
    public static Color glowWhite { get { return new Color(1f, 1f, 1f, 0.2f); } }
    public static Color glowYellow { get { return new Color(1f, 0.6f, 0.2f, 0.2f); } }
    public static Color glowRed { get { return new Color(0.6f, 0f, 0f, 0.2f); } }
    public static Color glowBlue { get { return new Color(0f, 0.784f, 1f, 0.2f); } }
    public static Color glowGreen { get { return new Color(0.475f, 0.655f, 0f, 0.2f); } }

    /// <summary>
    /// The three health steps trade red against green: red climbs 0.478, 0.569, 0.58 while green
    /// falls 0.58, 0.569, 0.478, and blue stays at 0.
    /// </summary>
    public static Color healthGreen1 { get { return new Color(0.478f, 0.58f, 0f); } }
    public static Color healthGreen2 { get { return new Color(0.569f, 0.569f, 0f); } }
    public static Color healthGreen3 { get { return new Color(0.58f, 0.478f, 0f); } }
    /// <summary>
    /// Random resolves to UnityEngine.Random because System is not imported; each channel is drawn
    /// separately on every read, so successive reads differ, and alpha stays 1.
    /// </summary>
    public static Color random { get { return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)); } }
}
