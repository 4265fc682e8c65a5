/*
 * Plays the spawn hop while the world is in PrePlay. The player moves from a point above the
 * sleepwalker spawn to the player spawn along a straight ground path, with a parabolic height
 * added on top. When the hop ends, physics is enabled, the player goes to Idle and the sleepwalker
 * is paused.
 */
using UnityEngine;

public class PlayerSpawnController : Script
{
	public float spawAniSpeed;
	public float bobHeadHeightOfset;
	public float jumpHeight;
    private Vector3 start;
    private Vector3 end;
    private float CachedConstA;
    private float CachedConstB;
    float t;
    public float sleepwalkerPauseDuration = 2f;
	private bool spawnSoundPlayed;
	public AudioSource spawnSound;
	
	void OnDrawGizmos() {

	}

	void Start ()
	{
		// Kinematic during the hop, so physics does not fight the scripted path.
		rigidbody.isKinematic = true;
		WorldState.SetState(WorldState.State.FadeIn);
		start = new Vector3(SleepwalkerSpawnpoint.Instance.transform.position.x, SleepwalkerSpawnpoint.Instance.transform.position.y + bobHeadHeightOfset, SleepwalkerSpawnpoint.Instance.transform.position.z);
		end = PlayerSpawnpoint.Instance.transform.position;
        float deltaH = end.y - start.y;
        // Coefficients of A·t² + B·t with A + B equal to deltaH, so the height offset is 0 at t =
        // 0 and deltaH at t = 1. Example: jumpHeight 1 and deltaH 0 give A = -4 and B = 4, peaking
        // at 1 when t = 0.5.
        CachedConstA = -2 * Mathf.Sqrt(Mathf.Abs(0 - jumpHeight)) * Mathf.Sqrt(Mathf.Abs(deltaH - jumpHeight)) + deltaH - 2 * jumpHeight;
        CachedConstB = deltaH - (-2 * Mathf.Sqrt(Mathf.Abs(0 - jumpHeight)) * Mathf.Sqrt(Mathf.Abs(deltaH - jumpHeight)) + deltaH - 2 * jumpHeight);
        spawnSoundPlayed = false;
    }

	void Update ()
	{
		if (WorldState.CurrentState == WorldState.State.PrePlay)
		{
			PlayerState.SetState(PlayerState.State.Spawning);
			// spawAniSpeed is the fraction of the hop covered per second; 0.5 makes the hop last 2
			// s.
			t += spawAniSpeed * Time.deltaTime;
			if (t >= 1f)
			{
				t = 1f;
			}
			if(t <= 0f)
			{
				t = 0f;
			}
			transform.position = new Vector3(Vector3.Lerp(start, end, t).x, start.y + JumpHeightFunc(t), Vector3.Lerp(start, end, t).z);
			if(t >= 1f)
			{
				rigidbody.isKinematic = false;
				PlayerState.SetState(PlayerState.State.Idle);
				SleepwalkerState.SetPause(sleepwalkerPauseDuration);
			}
			if(!spawnSoundPlayed)
			{
				spawnSound.Play();
				spawnSoundPlayed = true;
			}
		}
	}

    private float JumpHeightFunc(float x)
    {
        return CachedConstA * Mathf.Pow(t, 2) + CachedConstB * t;
    }
}
