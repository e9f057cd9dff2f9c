/*
 * Holds a text template with {Key} tokens and a list of placeholder values, and writes the
 * expanded string to the TMP_Text on the same object. The placeholder setters update a
 * placeholder's Text and set the dirty flag only when its type or value changes; Apply, run from
 * Update, copies ActualText to the target while dirty and not frozen. Freeze holds these writes
 * back until Unfreeze, which applies at once. The template comes from Text or, when LocalizedKey
 * is set, from localization in Awake or SetLocalizedKey.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class TextSource : MonoBehaviour
{
	public string LocalizedKey;
	public string Text;
	public List<Placeholder> Placeholders;
	bool freeze;
	TMPro.TMP_Text target;
	/// <summary>
	/// Starts true so the first Apply writes the text even if nothing was set.
	/// </summary>
	bool dirty = true;

	[Serializable]
	public class Placeholder
	{
		public string Key;
		public PlaceholderType Type;
		public BigNum BigNum;
		public TimeSpan TimeSpan;
		public int Integer;
		public string Text;
	}

	public enum PlaceholderType
	{
		String,
		Integer,
		BigNum,
		BigNumShort,
		TimeSpan
	}

	public bool Dirty
	{
		get
		{
			return this.dirty;
		}
	}

	private void Awake()
	{
		if(!string.IsNullOrEmpty(LocalizedKey))
		{
			string text = ScriptLocalization.Get(this.LocalizedKey);
			// A missing term logs an error and keeps the serialized Text.
			if(!string.IsNullOrEmpty(text))
				this.Text = text;
			else
				Debug.LogError("Localized Key " + this.LocalizedKey + " doesn't exist", this);
		}

		LocalizationHelper.LocalizeFont(Target);
	}

	public string ActualText
	{
		get
		{
			string actualText = this.Text;
			for(int i = 0; i < this.Placeholders.Count; i++)
				actualText = actualText.Replace("{" + this.Placeholders[i].Key + "}", this.Placeholders[i].Text);
			return actualText;
		}
	}

	public TMPro.TMP_Text Target
	{
		get
		{
			if(this.target == null)
				this.target = this.GetComponent<TMPro.TMP_Text>();
			return this.target;
		}
	}

	public bool IsLocalized
	{
		get
		{
			// English counts as localized without a lookup.
			if(LocalizationManager.CurrentLanguage == "English")
				return true;
			string localized = ScriptLocalization.Get(LocalizedKey);
			TermData term = LocalizationManager.Sources[0].GetTermData(LocalizedKey);
			int index = LocalizationManager.Sources[0].GetLanguageIndex("English");
			// A key with no term has no English text either.
			string untranslated = term?.GetTranslation(index);
			// Localized means a translation exists and differs from the English text of the same
			// term.
			return !string.IsNullOrEmpty(localized) && localized != untranslated;
		}
	}

	public void SetString(string key, string text)
	{
		Placeholder placeholder = this.FindPlaceholder(key);
		// Nothing changes if the placeholder already holds this type and value; a type change with
		// an equal value still marks it dirty.
		if(placeholder == null || placeholder.Type == PlaceholderType.String && placeholder.Text == text)
			return;

		this.dirty = true;
		placeholder.Type = PlaceholderType.String;
		placeholder.Text = text;
	}

	public void SetInteger(string key, int i)
	{
		Placeholder placeholder = this.FindPlaceholder(key);
		if(placeholder == null || placeholder.Type == PlaceholderType.Integer && placeholder.Integer == i)
			return;

		this.dirty = true;
		placeholder.Type = PlaceholderType.Integer;
		placeholder.Integer = i;
		// Text caches the formatted value that ActualText substitutes.
		placeholder.Text = i.ToString();
	}

	public void SetBigNum(string key, BigNum bigNum)
	{
		Placeholder placeholder = FindPlaceholder(key);
		if(placeholder == null || placeholder.Type == PlaceholderType.BigNum && placeholder.BigNum == bigNum)
			return;

		this.dirty = true;
		placeholder.Type = PlaceholderType.BigNum;
		placeholder.BigNum = bigNum;
		placeholder.Text = bigNum.ToString();
	}

	public void SetBigNumShort(string key, BigNum bigNum)
	{
		Placeholder placeholder = FindPlaceholder(key);
		// Has its own type, so switching one value between full and short formats reformats it.
		if(placeholder == null || placeholder.Type == PlaceholderType.BigNumShort && placeholder.BigNum == bigNum)
			return;

		this.dirty = true;
		placeholder.Type = PlaceholderType.BigNumShort;
		placeholder.BigNum = bigNum;
		placeholder.Text = bigNum.ToShortString();
	}

	public void SetTimeSpan(string key, TimeSpan timeSpan)
	{
		Placeholder placeholder = this.FindPlaceholder(key);
		if(placeholder == null || placeholder.Type == PlaceholderType.TimeSpan && placeholder.TimeSpan == timeSpan)
			return;

		this.dirty = true;
		placeholder.Type = PlaceholderType.TimeSpan;
		placeholder.TimeSpan = timeSpan;
		placeholder.Text = timeSpan.ToString();
	}

	public void SetLocalizedKey(string localizedKey)
	{
		this.LocalizedKey = localizedKey;
		Text = ScriptLocalization.Get(this.LocalizedKey);
		// Only a null lookup falls back to the key itself, and unlike Awake no error is logged.
		if (Text == null)
			Text = this.LocalizedKey;
		this.dirty = true;
	}

	public void SetText(string text)
	{
		this.Text = text;
		this.dirty = true;
	}

	public void Apply()
	{
		// While frozen the dirty flag is kept, so changes made meanwhile appear on the next Apply.
		if(this.freeze)
			return;

		if(this.dirty)
		{
			this.Target.text = this.ActualText;
			this.dirty = false;
		}
	}

	public void Update()
	{
		Apply();
	}

	public void Freeze()
	{
		this.freeze = true;
	}

	public void Unfreeze()
	{
		this.freeze = false;
		this.Apply();
	}

	private void RemoveNullPlaceholders()
	{
		for(int i = Placeholders.Count - 1; i >= 0; i--)
			if(this.Placeholders[i] == null)
				Placeholders.RemoveAt(i);
	}

	public Placeholder FindPlaceholder(string key)
	{
		// A missing list is created, and the key is then added to it like any unknown key.
		if(Placeholders == null)
		{
			Placeholders = new List<Placeholder>();
		}

		for(int i = 0; i < Placeholders.Count; i++)
			if(key == Placeholders[i].Key)
				return Placeholders[i];

		// An unknown key is added, so the value of the call that asked for it is applied.
		Placeholder placeholder = new Placeholder()
			{
				Key = key
			};
		Placeholders.Add(placeholder);
		return placeholder;
	}
}
