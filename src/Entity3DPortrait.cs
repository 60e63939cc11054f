using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A live 3D view of an entity in the interface: the entity's model, put on the stage of the camera
/// widget, at the scale its upgrade path sets for portraits. An entity without a model shows
/// nothing.
/// </summary>
public class Entity3DPortrait : MonoBehaviour
{
	public SAUICameraWidget CameraWidget;

	public void Setup(BuildingTemplate template)
	{
		SAUICameraWidget widget = CameraWidget != null ? CameraWidget : GetComponent<SAUICameraWidget>();
		if (widget == null || template == null) {
			return;
		}

		GameObject prefab = ResourceLoader.Instance.Load(EntityTemplateCommonUtils.GetPrefab(template)) as GameObject;
		if (prefab == null) {
			widget.Setup(null, 1f);
			widget.gameObject.SetActive(false);
			return;
		}

		GameObject model = (GameObject)Instantiate(prefab);
		PortraitPanelSymbol.ApplyThreeDimensionalMaterialOverrides(model);
		widget.gameObject.SetActive(true);
		widget.Setup(model, template.buildingUpgradePath != null ? template.buildingUpgradePath.ui3DPortraitScale : 1f);
		model.BroadcastMessage("PrepareFor3DPortrait", template, SendMessageOptions.DontRequireReceiver);
	}
}
