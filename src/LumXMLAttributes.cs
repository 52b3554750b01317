/// <summary>
/// One lum costume's parts, read from the "LumInfo" XML. Each sprite field completes a part's
/// sprite name ("l_body_" + bodySprite, ...): "none" hides the part and an empty value uses the
/// title. xEye, yEye and zEye place and turn the fever eyes.
/// </summary>
public class LumXMLAttributes
{
	public string title;
	public string bodySprite;
	public string bodyShineSprite;
	public string eyesSprite;
	public string headSprite;
	public string headShineSprite;
	public string eyesGlowSprite;
	public float xEye;
	public float yEye;
	public float zEye;
}
