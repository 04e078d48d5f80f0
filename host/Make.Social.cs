// Helpers for the social screens (news, reviews, competitions, rewards, badges, club, leaderboards): labels that
// UILabelDynamic fills, textures with their own material, buttons that send a message to a target, and plain skins.
using UnityEngine;

public static partial class Make
{
	/// <summary>A UILabel driven by UILabelDynamic (one font entry, so its Set writes the text).</summary>
	public static UILabelDynamic DynLabel(string name, GameObject parent, string text = "")
	{
		var go = Obj(name, parent, typeof(UILabel));
		var d = go.AddComponent<UILabelDynamic>();
		d.fonts = new[] { new UILabelDynamic.FontsAtlas { font = "Main" } };
		d.TextKey = text;
		return d;
	}

	public static UITexture Tex(string name, GameObject parent)
	{
		var t = Add<UITexture>(name, parent);
		t.material = new Material((Shader)null);
		return t;
	}

	/// <summary>A button whose click sends function to target (NGUI's UIButtonMessage).</summary>
	public static GameObject Send(string name, GameObject parent, GameObject target, string function)
	{
		var b = Button(name, parent, typeof(UIButtonMessage));
		var m = b.GetComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = function;
		return b;
	}

	/// <summary>A button that opens the screen prefab named gui (CreateGuiButton).</summary>
	public static GameObject Opener(string name, GameObject parent, string gui)
	{
		var b = Button(name, parent, typeof(CreateGuiButton));
		b.GetComponent<CreateGuiButton>().gui = gui;
		return b;
	}

	/// <summary>A UITextureDynamic showing file (an empty name, as a scene saves an unset one).</summary>
	public static UITextureDynamic DynTex(string name, GameObject parent, string file = "")
	{
		var t = Add<UITextureDynamic>(name, parent);
		t.File = file;
		return t;
	}

	public static UILabelSkin Skin() { return ScriptableObject.CreateInstance<UILabelSkin>(); }

	/// <summary>A text box that submits its text as function to receiver.</summary>
	public static UIInput Field(string name, GameObject parent, GameObject receiver, string function)
	{
		var input = Input(name, parent);
		input.eventReceiver = receiver;
		input.functionName = function;
		return input;
	}
}
