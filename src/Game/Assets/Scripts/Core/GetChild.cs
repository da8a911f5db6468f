/*
 * Looks up a child Transform under a GameObject by name and returns either that GameObject or one
 * component on it. Every lookup comes in a pair: the two-argument form forwards an empty childName
 * to the three-argument form. The three-argument form searches for objName directly under obj and,
 * when childName is non-empty, searches for childName under that result. All three-argument forms
 * repeat the same find, log and return steps and differ only in what they return.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GetChild
{
    /// <summary>
    /// Single-level lookup; the empty childName makes the second search step skip.
    /// </summary>
    public static GameObject Object(GameObject obj, string childName)
    {
        return Object(obj, childName, string.Empty);
    }
    public static GameObject Object(GameObject obj, string objName, string childName)
    {
        // Transform.Find accepts a slash-separated path, so objName alone can already reach
        // several levels down, for example "Panel/Title".
        Transform foundScript = obj.transform.Find(objName);
        // Only an empty childName skips the second step; the second search is relative to the
        // first match, so objName "Panel" with childName "Title" reaches Panel/Title.
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);
        
        // A missing match is reported through Debug.LogError with the names of obj and objName;
        // childName does not appear in the message.
        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <GameObject> bulunamadı !");
        }
        return foundScript.gameObject;
    }
    public static Text FindLabel(GameObject obj, string childName)
    {
        return FindLabel(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same two-step search as Object, but it returns the Text component on the match, which
    /// GetComponent gives as null if the child has no Text.
    /// </summary>
    public static Text FindLabel(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);

        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Text> bulunamadı !");
        }
        return foundScript.GetComponent<Text>();
    }
    public static Sprite FindSprite(GameObject obj, string childName)
    {
        return FindSprite(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same search, but it returns the sprite currently assigned to the child's Image component,
    /// not the Image itself.
    /// </summary>
    public static Sprite FindSprite(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);

        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Sprite> bulunamadı !");
        }
        return foundScript.GetComponent<Image>().sprite;
    }
    public static UIWidget Widget(GameObject obj, string childName)
    {
        return Widget(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same search, returning the UIWidget component found on the match.
    /// </summary>
    public static UIWidget Widget(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);

        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <UIWidget> bulunamadı !");
        }
        return foundScript.GetComponent<UIWidget>();
    }
    public static RawImage FindRawImage(GameObject obj, string childName)
    {
        return FindRawImage(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same search, returning the RawImage component on the match.
    /// </summary>
    public static RawImage FindRawImage(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);

        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <RawImage> bulunamadı !");
        }
        return foundScript.GetComponent<RawImage>();
    }
    public static Button FindButton(GameObject obj, string childName)
    {
        return FindButton(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same search, returning the Button component on the match.
    /// </summary>
    public static Button FindButton(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);

        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Button> bulunamadı !");
        }
        return foundScript.GetComponent<Button>();
    }
    public static UIToggle Toggle(GameObject obj, string childName)
    {
        return Toggle(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same search, returning the UIToggle component on the match.
    /// </summary>
    public static UIToggle Toggle(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);

        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <UIToggle> bulunamadı !");
        }
        return foundScript.GetComponent<UIToggle>();
    }
    public static UISlider Slider(GameObject obj, string childName)
    {
        return Slider(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same search, returning the UISlider component on the match.
    /// </summary>
    public static UISlider Slider(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);

        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <UISlider> bulunamadı !");
        }
        return foundScript.GetComponent<UISlider>();
    }
    public static Image FindImage(GameObject obj, string childName)
    {
        return FindImage(obj, childName, string.Empty);
    }
    /// <summary>
    /// Same search, returning the Image component itself, unlike FindSprite, which returns only its
    /// sprite.
    /// </summary>
    public static Image FindImage(GameObject obj, string objName, string childName)
    {
        Transform foundScript = obj.transform.Find(objName);
        if (childName != string.Empty)
            foundScript = foundScript.transform.Find(childName);
        
        if (foundScript == null)
        {
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Image> bulunamadı !");
        }
        return foundScript.GetComponent<Image>();
    }
}
