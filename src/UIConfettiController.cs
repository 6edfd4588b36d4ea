/*
 * Shows a confetti particle effect, dense for a win and sparse for a loss.
 */
using UnityEngine;

public class UIConfettiController : MonoBehaviour {
	
	public ParticleSystem particleSys;
	
	public void OpenAsWinner() {
		particleSys.emissionRate = 150f;
		this.gameObject.SetActive( true );
	}
	

	public void OpenAsLoser() {
		particleSys.emissionRate = 10;
		this.gameObject.SetActive( true );
	}
	
	
	public void Close() {
		this.gameObject.SetActive( false );
		// Clear removes particles still alive, so the next open starts empty.
		particleSys.Clear();
	}
}
