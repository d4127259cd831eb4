using UnityEngine;

/// <summary>
/// Turns the menu's screens on and off. panels is indexed by PanelID, so panels[(int)PanelID.Garage]
/// is the garage screen.
/// </summary>
public class PanelManager : MonoBehaviour
{
	public static PanelManager Instance;

	public Panel[] panels;

	void Awake()
	{
		Instance = this;
	}

	public void EnableScreen(PanelID id)
	{
		Panel panel = GetPanel(id);
		if (panel != null)
		{
			panel.Transition(panel.defaultOnTransition);
		}
	}

	public void DisableScreen(PanelID id)
	{
		Panel panel = GetPanel(id);
		if (panel != null)
		{
			panel.Transition(panel.defaultOffTransition);
		}
	}

	/// <summary>
	/// Every other panel is transitioned out first, then this one is brought in.
	/// </summary>
	public void EnableOnlyScreen(PanelID id)
	{
		for (int i = 0; i < panels.Length; i++)
		{
			if (i != (int)id && panels[i] != null)
			{
				panels[i].Transition(panels[i].defaultOffTransition);
			}
		}
		EnableScreen(id);
	}

	Panel GetPanel(PanelID id)
	{
		int index = (int)id;
		if (panels == null || index >= panels.Length || panels[index] == null)
		{
			Debug.LogWarning("PanelManager: no panel set for " + id);
			return null;
		}
		return panels[index];
	}
}
