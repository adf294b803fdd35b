/*
 * Plays a texture sequence at a random, per-frame jittered frame rate, redrawing its direction at
 * random each frame. Awake fixes an average rate and a reverse probability, and Update perturbs
 * fps and isReverse before calling the base Update.
 */
using System;
using UnityEngine;

public class ImageTextureRandomFpsSequence : ImageTextureSequence
{
	public float minFps = 2f;

	public float maxFps = 6f;

	public float selfFpsDelta = 1.5f;

	public float reverseProb = 0.45f;

	public bool isAllowRandomReverse = true;

	public bool isAllowRandomReverseProb = true;

	private float[] REVERSE_PROB_KINDS =
	{
		0f, 
		0.15f, 
		0.45f, 
		0.5f, 
		0.55f,
		0.85f,
		1f
	};

	private float _avgFps;

	protected override void Awake()
	{
		base.Awake();

		// The first random rate is kept as the centre that every later frame jitters around.
		this._avgFps = (base.fps = UnityEngine.Random.Range(this.minFps, this.maxFps));

		if (this.isAllowRandomReverse)
		{
			base.isReverse = (UnityEngine.Random.value < 0.5);
		}

		if(this.isAllowRandomReverseProb)
		{
			// Replaces the inspector value with one of the seven fixed probabilities, each picked
			// with equal chance.
			this.reverseProb = this.getRandomReverseProb();
		}
	}

	protected override void Update()
	{
		if (base.textures.Length > 0)
		{
			// For example, an average of 4 and a delta of 1.5 give each frame a rate between 2.5
			// and 5.5, which can fall below minFps when the average sits near it.
			base.fps = UnityEngine.Random.Range(this._avgFps - this.selfFpsDelta, this._avgFps + this.selfFpsDelta);

			if (this.isAllowRandomReverse)
			{
				// This per-frame draw replaces the 50/50 direction set in Awake.
				base.isReverse = (UnityEngine.Random.value < this.reverseProb);
			}

			base.Update();
		}
	}

	private float getRandomReverseProb()
	{
		System.Random random = new System.Random();

		return this.REVERSE_PROB_KINDS[random.Next(this.REVERSE_PROB_KINDS.Length)];
	}
}
