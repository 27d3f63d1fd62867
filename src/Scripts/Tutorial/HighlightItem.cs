/*
 * Highlights a game object for the tutorial by switching all its child mesh renderers to the
 * highlight shader, after saving its parent, scale and the first renderer's shader. The caller
 * supplies the world position and rotation to return to. Restore puts back the saved parent, world
 * position, rotation and local scale, then swaps the shaders back. Both the constructor and
 * Restore kill running material tweens before changing shaders.
 */
using UnityEngine;
using DG.Tweening;

public class HighlightItem
{
	public GameObject currentItem;
	public Vector3 worldPosition;
	public Vector3 worldEulerAngles;
	public Vector3 scale;
	public Transform parent;
	public Shader lastShader;

	public HighlightItem(GameObject obj, Vector3 pos, Vector3 euler)
	{
		currentItem			= obj;
		worldPosition		= pos;
		worldEulerAngles 	= euler;
		scale 				= obj.transform.localScale;
		parent				= currentItem.transform.parent;
		// A root-level object falls back to the world grid parent, so Restore moves it under that
		// grid instead of leaving it at the root.
		if (parent == null)	parent = WorldGenerator.instance.gridParent;

		MeshRenderer mesh = obj.GetComponentInChildren<MeshRenderer>();
		if (mesh != null)
		{
			// Only the first renderer's shader is saved, and Restore gives that one shader to
			// every child renderer.
			lastShader = mesh.material.shader;
		}

		foreach(MeshRenderer meshRenderer in currentItem.GetComponentsInChildren<MeshRenderer>())
		{
			meshRenderer.material.DOKill();
			meshRenderer.material.shader = TutorialController.instance.highlightShader;
		}
		
	}

	public void Restore()
	{
		currentItem.transform.parent 		= parent;
		currentItem.transform.position 		= worldPosition;
		currentItem.transform.eulerAngles 	= worldEulerAngles;
		currentItem.transform.localScale	= scale;

		// With no saved shader, because no renderer was found at construction, the tutorial's
		// normal shader is used instead.
		if (lastShader == null)
		{
			foreach(MeshRenderer meshRenderer in currentItem.GetComponentsInChildren<MeshRenderer>())
			{
				meshRenderer.material.DOKill();
				meshRenderer.material.shader = TutorialController.instance.normalShader;
			}
		}
		else
		{
			foreach(MeshRenderer meshRenderer in currentItem.GetComponentsInChildren<MeshRenderer>())
			{
				meshRenderer.material.DOKill();
				meshRenderer.material.shader = lastShader;
			}
		}
	}
}
