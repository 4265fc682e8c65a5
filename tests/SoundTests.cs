// Bob's own sounds: snores while he plays and the sound of what he bumps into.
using UnityEngine;
using Xunit;

public class SoundTests
{
	[Fact]
	public void BobSnoresOnlyWhilePlayingAndBumpingTheFruitBoxPlaysItsSound()
	{
		// These are filled in by the setup callback so that the assertions can read the sources
		// the components were given.
		AudioSource snore = null, bump = null;
		GadgetTests.Load("Bob's sounds test", new Vector3(-1, 0, -2), 0, () =>
		{
			GameObject bob = GameObject.FindWithTag("Sleepwalker");
			var snores = bob.AddComponent<SleepWalkerSnoreSound>();
			snores.snoreSource = snore = bob.AddComponent<AudioSource>();
			snores.mumbleSource = bob.AddComponent<AudioSource>();
			snores.calmSnoreSounds = new[] { Scenes.Sound("calm snore") };
			snores.stressedSnoreSounds = new[] { Scenes.Sound("stressed snore") };
			var collisions = bob.AddComponent<SleepwalkerCollisionSounds>();
			collisions.collisionSoundSource = bump = bob.AddComponent<AudioSource>();
			collisions.fruitCollisionSounds = new[] { Scenes.Sound("fruit") };
			// Fan and wall collisions get empty clip arrays, which leaves the fruit clip as the
			// only bump sound supplied.
			collisions.fanCollisionSounds = collisions.wallCollisionSounds = new AudioClip[0];
		});
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause, 15f));
		// One second into the short pause the snore must still be silent; it has to start within
		// the next two seconds, when the state is Playing.
		EngineHost.Run(1f);
		Assert.False(snore.isPlaying);
		Assert.True(Game.RunUntil(() => snore.isPlaying, 2f));
		Assert.Equal(WorldState.State.Playing, WorldState.CurrentState);
		// EndsWith accepts either the calm or the stressed clip, since both names end in "snore".
		Assert.EndsWith("snore", snore.clip.name);
		Assert.False(bump.isPlaying);
		Assert.True(Game.RunUntil(() => bump.isPlaying, 2f));
		Assert.Equal("fruit", bump.clip.name);
		Assert.Equal(0.8f, bump.volume);
		Assert.True(GameObject.Find("bob-animated").animation.IsPlaying("BobColliding"));
	}
}
