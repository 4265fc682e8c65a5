/*
 * Keeps the graphics quality level, the main camera's bloom, noise and SSAO effects and the
 * particle emitters consistent, raises or lowers the level from the FPS counter's average, and
 * offers number-key debug toggles. Awake gathers the components and applies the current level, and
 * every later level change goes through CheckQualitySettings so the effects follow it. Automatic
 * suggestions are counted in static fields shared by all instances, so the limit holds across
 * scene loads.
 */
using UnityEngine;

public class QualityManager : Script
{
	/// <summary>
	/// Counted across all instances; reaching maxSuggests turns off further automatic changes.
	/// </summary>
	private static int timesSuggested = 0;
	public static bool canSuggestQuality = true;
	private static bool canShowDebug = true;
	private static int maxSuggests = 2;

	private bool show;
	private bool particlesEnabled = true;
	private FPSCounter fps;
	private BloomAndLensFlares bloom;
	private NoiseEffect noise;
	private SSAOEffect ssao;

	private bool checkFPS;

	private void Awake()
	{
		Transform.position = new Vector3(0, 1, 0);

		// Texts
		if (guiText != null)
			guiText.enabled = true;

		// FPSCount
		fps = GetComponentInChildren<FPSCounter>();
		fps.enabled = true;


		// Expects an object tagged MainCamera that carries all three effects; Update and
		// CheckQualitySettings use them without null checks.
		GameObject cameraObj = GameObject.FindGameObjectWithTag("MainCamera");
		bloom = cameraObj.GetComponent<BloomAndLensFlares>();
		noise = cameraObj.GetComponent<NoiseEffect>();
		ssao = cameraObj.GetComponent<SSAOEffect>();

		CheckQualitySettings();
	}

	private void Update()
	{
		CheckFPS();

		if (canShowDebug)
		{
			// The else-if chain handles at most one debug key per frame.
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				show = !show; 
				fps.draw = show;
				if (!show)
					fps.guiText.text = string.Empty;
			}
			else if (Input.GetKeyDown(KeyCode.Alpha2))
				bloom.enabled = !bloom.enabled;
			else if (Input.GetKeyDown(KeyCode.Alpha3))
				noise.enabled = !noise.enabled;
			else if (Input.GetKeyDown(KeyCode.Alpha4))
				ssao.enabled = !ssao.enabled;
			else if (Input.GetKeyDown(KeyCode.Alpha5))
				ToggleParticles(!particlesEnabled);
			else if (Input.GetKeyDown(KeyCode.Alpha6))
				IncreaseQuality();


			if (show && guiText != null)
				guiText.text = "Toggle Debug Info (1)\n"
					+ "Bloom (2): " + bloom.enabled
					+ "\nNoise (3): " + noise.enabled
					+ "\nSSAO (4): " + ssao.enabled
					+ "\nParticles (5): " + particlesEnabled
					+ "\n\nQuality level (6): " + QualitySettings.currentLevel
					+ "\n\tAnti Aliasing: " + QualitySettings.antiAliasing
					+ "\n\tAnisotropic Filtering: " + QualitySettings.anisotropicFiltering
					+ "\n\tPixel Light Count: " + QualitySettings.pixelLightCount
					+ "\n\tV-Sync Count: " + QualitySettings.vSyncCount;
			else if (guiText != null)
				guiText.text = string.Empty;
		}
	}

	private void CheckFPS()
	{
		// Acts only when the average has changed since the last check, so one measurement causes
		// at most one suggestion.
		if (canSuggestQuality && fps.AverageFPS != fps.OldAverageFPS)
		{
			fps.OldAverageFPS = fps.AverageFPS;

			// The thresholds overlap so the level does not bounce: at Good, 18 FPS drops to Fast,
			// while at Beautiful 50 FPS keeps the level and only a value below 45 drops it to
			// Good.
			switch (QualitySettings.currentLevel)
			{
				case QualityLevel.Fastest:
				case QualityLevel.Fast:
				case QualityLevel.Simple:
					if (fps.AverageFPS > 55)
						SuggestQuality(QualityLevel.Beautiful);
					else if (fps.AverageFPS > 40)
						SuggestQuality(QualityLevel.Good);
					break;
				case QualityLevel.Good:
					if (fps.AverageFPS < 20)
						SuggestQuality(QualityLevel.Fast);
					else if (fps.AverageFPS > 55)
						SuggestQuality(QualityLevel.Beautiful);
					break;
				case QualityLevel.Beautiful:
				case QualityLevel.Fantastic:
					if (fps.AverageFPS < 10)
						SuggestQuality(QualityLevel.Fast);
					else if (fps.AverageFPS < 45)
						SuggestQuality(QualityLevel.Good);
					break;
			}
		}
	}

	/// <summary>
	/// Maps each level group to an effect set: low levels turn everything off, Good turns on all
	/// but SSAO, and the high levels turn on everything.
	/// </summary>
	private void CheckQualitySettings()
	{
		switch (QualitySettings.currentLevel)
		{
			case QualityLevel.Fastest:
			case QualityLevel.Fast:
			case QualityLevel.Simple:
				ToggleParticles(false);
				bloom.enabled = false;
				noise.enabled = false;
				ssao.enabled = false;
				break;

			case QualityLevel.Good:
				ToggleParticles(true);
				bloom.enabled = true;
				noise.enabled = true;
				ssao.enabled = false;
				break;

			case QualityLevel.Beautiful:
			case QualityLevel.Fantastic:
				ToggleParticles(true);
				bloom.enabled = true;
				noise.enabled = true;
				ssao.enabled = true;
				break;
		}
	}

	private void ToggleParticles(bool? enabled = null)
	{
		// With no argument the current state is flipped; the chosen state is applied to each found
		// Emitter that has a particle emitter.
		particlesEnabled = enabled.HasValue ? enabled.Value : !particlesEnabled;
		Emitter[] emitters = FindObjectsOfType(typeof(Emitter)) as Emitter[];
		foreach (Emitter emitter in emitters)
			if (emitter.particleEmitter)
				emitter.particleEmitter.enabled = particlesEnabled;
	}

	/// <summary>
	/// Steps up through Good and Beautiful and wraps from the top back to Fast.
	/// </summary>
	public void IncreaseQuality()
	{
		switch (QualitySettings.currentLevel)
		{
			case QualityLevel.Fastest:
			case QualityLevel.Fast:
			case QualityLevel.Simple:
				QualitySettings.currentLevel = QualityLevel.Good;
				break;
			case QualityLevel.Good:
				QualitySettings.currentLevel = QualityLevel.Beautiful;
				break;
			case QualityLevel.Beautiful:
			case QualityLevel.Fantastic:
				QualitySettings.currentLevel = QualityLevel.Fast;
				break;
		}
		CheckQualitySettings();
	}

	/// <summary>
	/// Reverse of IncreaseQuality: wraps from the low levels to Beautiful.
	/// </summary>
	public void DecreaseQuality()
	{
		switch (QualitySettings.currentLevel)
		{
			case QualityLevel.Fastest:
			case QualityLevel.Fast:
			case QualityLevel.Simple:
				QualitySettings.currentLevel = QualityLevel.Beautiful;
				break;
			case QualityLevel.Good:
				QualitySettings.currentLevel = QualityLevel.Fast;
				break;
			case QualityLevel.Beautiful:
			case QualityLevel.Fantastic:
				QualitySettings.currentLevel = QualityLevel.Good;
				break;
		}
		CheckQualitySettings();
	}

	private void SuggestQuality(QualityLevel level)
	{
		// The count is raised before the level is applied, so the suggestion that reaches the
		// limit still takes effect; with maxSuggests 2, the second call applies its level and then
		// stops suggestions.
		timesSuggested++;
		if (timesSuggested >= maxSuggests)
			canSuggestQuality = false;

		SetQuality(level);
	}

	/// <summary>
	/// Also refreshes the effect set for the new level.
	/// </summary>
	public void SetQuality(QualityLevel level)
	{
		QualitySettings.currentLevel = level;
		CheckQualitySettings();
	}
}
