/// <summary>
/// The game's text box: NGUI's UIInput (text, maxChars, submit) as the settings and plate screens
/// use it.
/// </summary>
public class UIInputDynamic : UIInput
{
}
