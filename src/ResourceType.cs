/*
 * Builds localization keys from the runtime class name plus Name and looks them up with I2
 * Localization to get display name, description and notification text.
 */
using System;

[Serializable]
public class ResourceType
{
	public string DisplayName
	{
		get
		{
			string displayName = I2.Loc.ScriptLocalization.Get(this.DisplayNameKey, true, 0, true, false, null, null);
			if (!string.IsNullOrEmpty(displayName))
			{
				return displayName;
			}
			// An empty or missing translation falls back to the raw Name.
			return this.Name;
		}
	}

	public string Description
	{
		get
		{
			return I2.Loc.ScriptLocalization.Get(this.DescriptionKey, true, 0, true, false, null, null);
		}
	}

	public string Notification
	{
		get
		{
			return I2.Loc.ScriptLocalization.Get(base.GetType().Name + this.Name + "Notification", true, 0, true, false, null, null);
		}
	}

	public string DisplayNameKey
	{
		get
		{
			// GetType returns the runtime type, so a subclass gets its own keys: Name "Wood" on
			// ResourceType gives "ResourceTypeWood".
			return base.GetType().Name + this.Name;
		}
	}

	public string DescriptionKey
	{
		get
		{
			return this.DisplayNameKey + "Description";
		}
	}

	public string Name;
}
