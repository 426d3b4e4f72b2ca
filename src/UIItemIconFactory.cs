/*
 * A configured array of sprite names, with no logic of its own.
 */
using UnityEngine;

public class UIItemIconFactory : MonoInstance<UIItemIconFactory>
{
	public string[] spriteNames;
}
