using UnityEngine;

public class VicotryCamera : MonoBehaviour {

    [Header("胜利粒子")]
    public GameObject victoryEF;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Replays the particles each time the victory camera is enabled.
    /// </summary>
    void OnEnable() {
        victoryEF.GetComponent<ParticleSystem>().Play();
    }
}
