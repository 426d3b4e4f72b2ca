using UnityEngine;

//Dresses the player model: one renderer per armour slot, one material per ItemMaterial
public class EquipMaterialController : MonoBehaviour
{
	public Renderer[] armorRenderers;

	public Material[] materials;

	public void ChangeMaterial(int index, ItemMaterial material)
	{
		armorRenderers[index].enabled = material != ItemMaterial.None;
		if (material != ItemMaterial.None)
		{
			armorRenderers[index].material = materials[(int)material];
		}
	}
}
