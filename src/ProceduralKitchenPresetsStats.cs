/*
 * Describes kitchen recolouring. source lists the materials found on kitchen models, and presets
 * lists replacement sets. A selector built from the asset picks one preset at random, one matching
 * door and drawer pair from it, and one counter material. It then swaps the materials in any
 * renderer slot whose material name contains a source material's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Procedural/Procedural Kitchen Presets")]
[Serializable]
public class ProceduralKitchenPresetsStats : ScriptableObject
{
	[Serializable]
	public class ProceduralKitchenPresetsSelector
	{
		public ProceduralKitchenPresetsStats.KitchenPresetSource source;

		public Material chosenCabinetsMat;

		public Material chosenDoorsMat;

		public Material chosenDrawersMat;

		public Material chosenCounterMat;

		public ProceduralKitchenPresetsSelector(ProceduralKitchenPresetsStats kitchenPresetStats)
		{
			// A new source object is made, but it refers to the same Material assets as the
			// asset's source.
			this.source = new ProceduralKitchenPresetsStats.KitchenPresetSource();
			this.source.cabinetsMat = kitchenPresetStats.source.cabinetsMat;
			this.source.doorsMats = kitchenPresetStats.source.doorsMats;
			this.source.drawersMats = kitchenPresetStats.source.drawersMats;
			this.source.counterMat = kitchenPresetStats.source.counterMat;
			ProceduralKitchenPresetsStats.KitchenPreset kitchenPreset = kitchenPresetStats.presets.RandomElement<ProceduralKitchenPresetsStats.KitchenPreset>();
			this.chosenCabinetsMat = kitchenPreset.cabinetsMat;
			// Doors and drawers are drawn as one pair, so they always come from the same entry.
			ProceduralKitchenPresetsStats.DoorsDrawersMats doorsDrawersMats = kitchenPreset.doorsDrawersMats.RandomElement<ProceduralKitchenPresetsStats.DoorsDrawersMats>();
			this.chosenDoorsMat = doorsDrawersMats.doorsMat;
			this.chosenDrawersMat = doorsDrawersMats.drawersMat;
			this.chosenCounterMat = kitchenPreset.counterMats.RandomElement<Material>();
		}

		public void SwitchRendererMaterial(Renderer renderer)
		{
			// Renderer.materials returns instanced materials whose names extend the original name.
			// That is why the checks below use Contains rather than equality.
			Material[] materials = renderer.materials;
			for (int i = 0; i < renderer.materials.Length; i++)
			{
				// Checks run in the order cabinets, doors, drawers, counter, and the first match
				// wins. A slot that matches none keeps its material.
				if (renderer.materials[i].name.Contains(this.source.cabinetsMat.name))
				{
					materials[i] = this.chosenCabinetsMat;
				}
				else if (renderer.materials[i].name.Contains(this.source.doorsMats.name))
				{
					materials[i] = this.chosenDoorsMat;
				}
				else if (renderer.materials[i].name.Contains(this.source.drawersMats.name))
				{
					materials[i] = this.chosenDrawersMat;
				}
				else if (renderer.materials[i].name.Contains(this.source.counterMat.name))
				{
					materials[i] = this.chosenCounterMat;
				}
			}
			// Editing the returned array alone does not change the renderer, so it has to be
			// assigned back.
			renderer.materials = materials;
		}
	}

	[Serializable]
	public class DoorsDrawersMats
	{
		public Material doorsMat;

		public Material drawersMat;
	}

	[Serializable]
	public class KitchenPresetSource
	{
		public Material cabinetsMat;

		public Material doorsMats;

		public Material drawersMats;

		public Material counterMat;
	}

	[Serializable]
	public class KitchenPreset
	{
		public Material cabinetsMat;

		public List<ProceduralKitchenPresetsStats.DoorsDrawersMats> doorsDrawersMats;

		public List<Material> counterMats;
	}

	public ProceduralKitchenPresetsStats.KitchenPresetSource source;

	public List<ProceduralKitchenPresetsStats.KitchenPreset> presets;
}
