	/*
	 * On start, hands itself to GameController and plays the room's music, or stops the music when
	 * there is no room or music name. It then binds every listed canvas to the main camera at
	 * plane distance 1.
	 */
	using UnityEngine;

public class SceneReferences : MonoBehaviour {
	public Canvas[] canvases;
	public string sceneName;
	public Room room;

	void Start () 
	{
		Singleton<GameController>.Instance.RestoreReferences(this);
		if (room != null && !string.IsNullOrEmpty(room.musicName)) 
			Singleton<AudioManager>.Instance.PlayMusic(room.musicName, true);
		else
			Singleton<AudioManager>.Instance.StopMusic();

		Camera mainCamera = Camera.main;
		if (canvases != null)
			for (int i = 0; i < canvases.Length; i++)
			{
				canvases[i].worldCamera = mainCamera;
				canvases[i].planeDistance = 1;
			}
	}
}
