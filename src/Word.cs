/*
 * Shows a word after passing it through ArabicFixer, on a TextMesh or otherwise a UI Text, which
 * Start hides for preset strings until SetTerminated enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class Word : MonoBehaviour
{
	public SyntaxManager	SyntManager;
	public MeshRenderer		UnderLine;
	private TextMesh		MyText;
	private Text			MyTextUI;

	public string			MyString = string.Empty;

	void Start ()
	{
		MyText = GetComponent<TextMesh>();
		MyTextUI = GetComponent<Text>();

		if (SyntManager == null && MyString != string.Empty)
		{
			MyString = ArabicFixer.Fix (MyString, false, false);
			if (MyText)
			{
				MyText.text = MyString;
			}
			else if (MyTextUI)
			{
				MyTextUI.text = MyString;
				MyTextUI.enabled = false;
			}
		}
	}
	void Update ()
	{
	
	}
	public void SetString(string sr)
	{
		// MyString keeps the fixed text, which SyntaxManager copies to its own display.
		this.MyString = ArabicFixer.Fix (sr, false, false);

		if (MyText)
		{
			MyText.text = MyString;
		}
		else if (MyTextUI)
		{
			MyTextUI.text = MyString;
		}

	}
	public void SetTerminated()
	{
		MyTextUI.enabled = true;
	}
}
