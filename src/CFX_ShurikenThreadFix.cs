/*
 * On enable, stops and clears every child particle system, then restarts them all one frame later.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour {
	
	ParticleSystem[] systems;

	void OnEnable() {
		systems = this.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in systems) {
			ps.Stop(true);
			ps.Clear(true);
		}
		this.StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame() {
		//null means 'wait for a frame'
		yield return null;
		// Plays the array gathered by the latest OnEnable.
		foreach (ParticleSystem ps in systems) {
			ps.Play(true);
		}
	}
	
}
