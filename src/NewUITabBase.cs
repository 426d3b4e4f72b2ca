/*
 * A base tab whose defaults build nothing, set no level limit and give no error message.
 */
using UnityEngine;

public class NewUITabBase : NewUIBase
{
	public UIPanel uiPanel;

	public virtual void InstanceItems()
	{
	}

	public virtual bool IsLevelLimited()
	{
		return false;
	}

	public virtual string GetErrorMessage()
	{
		return string.Empty;
	}
}
