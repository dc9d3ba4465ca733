// The ZoomIn scene: the endless zoom through twelve patchwork stages on a yellow background; at the end the
// view collapses, the end sprites (shown by their own camera) fade in and the run quits.
using UnityEngine;

public static class ZoomIn
{
	public static void Build ()
	{
		Transform rig = new GameObject ("CameraRig").transform;
		rig.position = new Vector3 (0, 0, -10);
		GameObject camera = new GameObject ("Main Camera");
		camera.SetActive (false);
		camera.tag = "MainCamera";
		camera.transform.SetParent (rig, false);
		camera.AddComponent<Camera> ().backgroundColor = Color.yellow;
		ZoomInScript zoom = camera.AddComponent<ZoomInScript> ();

		zoom.starePoint = new GameObject ("StarePoint").transform;
		zoom.starePoint.localPosition = new Vector3 (0.1f, -0.05f, 0);

		// Stage i zooms into its middle object; the small patchwork there becomes stage i + 1's big patchwork
		// (after stage 10 comes stage 1), and its tiny object previews that stage's middle object.
		Vector3[] positions = new Vector3[12];
		Quaternion[] rotations = new Quaternion[12];
		float[] scales = new float[12];
		for (int i = 0; i < 12; i++) {
			positions[i] = i == 11 ? zoom.starePoint.localPosition : new Vector3 (0.35f * Mathf.Cos (i * 2.4f), 0.35f * Mathf.Sin (i * 2.4f), 0);
			rotations[i] = Quaternion.Euler (0, 0, i % 4 * 15 - 20);
			scales[i] = 0.2f + i % 5 * 0.025f;
		}
		zoom.stages = new ZoomInScript.StageInfo[12];
		for (int i = 0; i < 12; i++) {
			Transform stage = new GameObject ("Stage" + (i + 1)).transform;
			Vector3 p = positions[i];
			Quaternion r = rotations[i];
			float s = scales[i];
			int next = i == 10 ? 1 : i + 1;
			zoom.stages[i] = new ZoomInScript.StageInfo {
				bigPatchwork = Quad ("BigPatchwork", stage, new Vector3 (0, 0, 0.4f), Quaternion.identity, 2),
				middleObjectMask = Quad ("MiddleObjectMask", stage, p + new Vector3 (0, 0, 0.3f), r, 2 * s),
				smallPatchwork = Quad ("SmallPatchwork", stage, p + new Vector3 (0, 0, 0.2f), r, 2 * s),
				tinyObject = i == 11 ? null : Quad ("TinyObject", stage, p + r * (positions[next] * s) + new Vector3 (0, 0, 0.15f), r * rotations[next], s * scales[next]),
				middleObject = Quad ("MiddleObject", stage, p + new Vector3 (0, 0, 0.1f), r, s)
			};
		}

		zoom.klicktock = Quad ("Klicktock", null, new Vector3 (0, 0, -1), Quaternion.identity, 1);
		zoom.klicktock.transform.localScale = new Vector3 (2, 0.5f, 1);
		zoom.klicktock.SetActive (true);

		GameObject endCamera = new GameObject ("EndCamera");
		endCamera.transform.position = new Vector3 (100, 0, -10);
		Camera end = endCamera.AddComponent<Camera> ();
		end.orthographicSize = 1;
		zoom.endSprites = new tk2dSprite[4];
		for (int i = 0; i < 4; i++) {
			GameObject sprite = new GameObject ("End" + (i + 1));
			sprite.SetActive (false);
			sprite.transform.SetParent (endCamera.transform, false);
			sprite.transform.localPosition = new Vector3 (0, 0.6f - 0.4f * i, 10);
			zoom.endSprites[i] = sprite.AddComponent<tk2dSprite> ();
			zoom.endSprites[i].spriteNames = new string[] { "end-" + (i + 1) };
			zoom.endSprites[i].color = new Color (1, 1, 1, 0);
		}

		camera.SetActive (true);
	}

	// An inactive 1x1 quad (CreateQuadMesh makes the mesh when it starts) with its own material.
	static GameObject Quad (string name, Transform parent, Vector3 position, Quaternion rotation, float scale)
	{
		GameObject quad = new GameObject (name);
		quad.SetActive (false);
		quad.transform.SetParent (parent, false);
		quad.transform.localPosition = position;
		quad.transform.localRotation = rotation;
		quad.transform.localScale = new Vector3 (scale, scale, 1);
		quad.AddComponent<MeshFilter> ();
		quad.AddComponent<MeshRenderer> ().material = new Material (Shader.Find ("Unlit/Transparent"));
		quad.AddComponent<CreateQuadMesh> ().size = 0.5f;
		return quad;
	}
}
