/*
 * Plays a flip-book animation. Awake caches the renderer's material, and Update advances a frame
 * index at fps and sets the matching texture as the material's main texture. The index either
 * loops forward or backward, or runs forward once and stops on the last frame.
 */
using UnityEngine;

public class ImageTextureSequence : MonoBehaviour
{
	protected virtual void Awake()
	{
		this._goMaterial = base.GetComponent<Renderer>().material;
	}

	protected virtual void Update()
	{
		// The guard keeps play from dividing by zero fps and from taking a modulo of an empty
		// array.
		if (this.textures.Length > 0 && this.fps > 0f)
		{
			this.play(this.fps);
			this.updateMaterial();
		}
	}

	private void play(float fps)
	{
		float frameDuration = 1f / fps;
		this._timer += Time.deltaTime;
		if (this._timer < frameDuration)
		{
			return;
		}
		// The timer goes back to zero rather than carrying the overshoot, so at fps 6 each frame
		// lasts at least about 0.167 s.
		this._timer = 0f;
		if (this.isLoop)
		{
			if (this.isReverse)
			{
				// Going backward, index 0 wraps to the last texture.
				this._frameCounter = ((this._frameCounter != 0) ? (--this._frameCounter) : (this.textures.Length - 1));
			}
			else
			{
				// With 4 textures the index runs 1, 2, 3, 0.
				this._frameCounter = ++this._frameCounter % this.textures.Length;
			}
		}
		else if (this._frameCounter < this.textures.Length - 1)
		{
			if (this.isReverse)
			{
				this._frameCounter = ((this._frameCounter != 0) ? (--this._frameCounter) : (this.textures.Length - 1));
			}
			else
			{
				this._frameCounter++;
			}
		}
	}

	private void updateMaterial()
	{
		if (this._goMaterial == null)
		{
			return;
		}
		if (this.textures.Length == 0)
		{
			return;
		}
		this._goMaterial.mainTexture = this.textures[this._frameCounter];
	}

	public Texture[] textures;

	public float fps = 6f;

	public bool isLoop = true;

	public bool isReverse;

	private Material _goMaterial;

	protected int _frameCounter;

	private float _timer;
}
