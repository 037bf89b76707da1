using UnityEngine;

/// <summary>
/// Banned-word filter beside the UIInput of the name and search fields.
/// </summary>
public class String_Replace : MonoBehaviour {

	// Matched anywhere in the text, case-insensitively.
	public string[] words = new string[] { "fuck", "shit", "bitch", "bastard", "damn" };

	public bool Search_String(string text)
	{
		if(string.IsNullOrEmpty(text))
		{
			return false;
		}

		foreach(string word in words)
		{
			if(!string.IsNullOrEmpty(word) && text.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	// Each banned word becomes '*' of the same length.
	public string Replace_String(string text)
	{
		if(string.IsNullOrEmpty(text))
		{
			return text;
		}

		foreach(string word in words)
		{
			if(string.IsNullOrEmpty(word))
			{
				continue;
			}

			int i = text.IndexOf(word, System.StringComparison.OrdinalIgnoreCase);
			while(i >= 0)
			{
				text = text.Substring(0, i) + new string('*', word.Length) + text.Substring(i + word.Length);
				i = text.IndexOf(word, i + word.Length, System.StringComparison.OrdinalIgnoreCase);
			}
		}
		return text;
	}
}
