/*
 * Reveals a postcard puzzle piece by piece through a cutout shader. A mask texture chosen by the
 * total piece count is set on materials created at runtime. A cutoff threshold derived from the
 * revealed piece count decides how much of the image shows. SetMask must run before piece changes,
 * because it loads the mask and assigns the materials. A piece change either applies at once or
 * plays a white flash fade-in and fade-out, toggling the UI Mask along the way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using Velrilix.Core;
using System.Collections.Generic;

public class PostcardRevealer : MonoBehaviour
{
	public Image puzzleRenderer;
	public Image flashRenderer;
	public Image puzzleForAnimationRenderer;
	public Mask stupidMask;
	private Material puzzleRendererMaterial;
	private Material puzzleForAnimationRendererMaterial;
	private readonly Color clearColor = new Color(1, 1, 1, 0);
	private bool MaskNeedsFlipping;

	private int _pieces;
	public int pieces
	{
		get
		{
			return _pieces;
		}
		set
		{
			// Only a changed value reaches UpdateMaterial; UpdatePiecesCount skips this check and
			// always reapplies.
			if (_pieces != value)
			{
				_pieces = value;
				UpdateMaterial();
			}
		}
	}
	public int seed = -1;

	void Awake()
	{
		SetupMaterials();
	}

	void SetupMaterials()
	{
		if (puzzleRendererMaterial == null)
		{
			// Materials made with new Material are destroyed in OnDestroy, since Unity does not
			// free them along with their owner.
			puzzleRendererMaterial = new Material(Shader.Find("Custom/UguiCutoutWithCutoff"));
		}

		if (puzzleForAnimationRenderer != null && puzzleForAnimationRendererMaterial == null)
		{
			puzzleForAnimationRendererMaterial = new Material(Shader.Find("Custom/UguiCutoutWithCutoff"));
		}
	}

	void OnDestroy()
	{
		Destroy(puzzleRendererMaterial);
		Destroy(puzzleForAnimationRendererMaterial);
		Resources.UnloadUnusedAssets();
	}

	public void UpdatePiecesCount(int count, bool animated = false)
	{
		_pieces = count;
		UpdateMaterial(animated);
	}

	public void FlipMask()
	{
		if (stupidMask != null)
		{
			// Toggles rather than sets, so each call reverses the previous one; the forced canvas
			// update applies the change in the same frame.
			stupidMask.enabled = !stupidMask.enabled;
			Canvas.ForceUpdateCanvases();
		}
	}

	public void SetMask(int seed, int totalPieces)
	{
		// Called again here so that SetMask still works if it runs before Awake.
		SetupMaterials();

		this.seed = seed;
		// Example: 12 total pieces loads "Sprites/Postcards/postcardPuzzle12".
		var puzzleMask = Resources.Load<Texture2D>("Sprites/Postcards/postcardPuzzle" + totalPieces);

		puzzleRendererMaterial.SetTexture("_CutoutMask", puzzleMask);
		puzzleRenderer.material = puzzleRendererMaterial;

		if (flashRenderer != null)
		{
			// The flash image shares the main material, so it shows the same cutout.
			flashRenderer.material = puzzleRendererMaterial;

			puzzleForAnimationRendererMaterial.SetTexture("_CutoutMask", puzzleMask);
			puzzleForAnimationRenderer.material = puzzleForAnimationRendererMaterial;
		}

		UpdateMaterial();

		Show();
	}

	void UpdateMaterial(bool animated = false)
	{
		// Each piece lowers the threshold by one 8-bit step, and the extra half step places it
		// midway between two levels. Example: 3 pieces gives 1 - 3/255 - 1/510, about 0.9863.
		var cutoff = 1 - pieces * (1 / 255.0f) - (1 / 255.0f / 2.0f);

		if (!animated)
		{
			puzzleRendererMaterial.SetFloat("_Cutoff", cutoff);
			puzzleRenderer.SetMaterialDirty();

			if (flashRenderer != null)
			{
				flashRenderer.color = clearColor;
				flashRenderer.gameObject.SetActive(false);

				puzzleForAnimationRendererMaterial.SetFloat("_Cutoff", cutoff);
				puzzleForAnimationRenderer.SetMaterialDirty();
				puzzleForAnimationRenderer.gameObject.SetActive(false);

				FlipMask();
			}
		}
		else
		{
			//pre-show the puzzle to be animated.
			if (flashRenderer != null)
			{
				flashRenderer.gameObject.SetActive(true);
				flashRenderer.color = clearColor;

				puzzleRendererMaterial.SetFloat("_Cutoff", cutoff);
				puzzleRenderer.SetMaterialDirty();
				puzzleRenderer.color = clearColor;


				puzzleForAnimationRenderer.gameObject.SetActive(true);

				// The flash fades to white over 0.5 s, then the puzzle is shown fully and the
				// flash fades back out. The inner fade's last callback starts FlipWhileAnimating,
				// which toggles the mask each frame until the completion callback clears
				// MaskNeedsFlipping.
				VelrilixAnim.Get().ChangeColor(flashRenderer, Color.white, 0.5f, () =>
				{
					flashRenderer.color = Color.white;
					puzzleRenderer.color = Color.white;
					VelrilixAnim.Get().ChangeColor(flashRenderer, clearColor, 0.5f, () =>
					{
						//we check that we haven't been destroyed.
						if (this != null)
						{
							flashRenderer.gameObject.SetActive(false);
							puzzleForAnimationRendererMaterial.SetFloat("_Cutoff", cutoff);
							puzzleForAnimationRenderer.SetMaterialDirty();
							puzzleForAnimationRenderer.gameObject.SetActive(false);

							FlipMask();

							MaskNeedsFlipping = false;
						}
					},
					0.3f, VelrilixAnimEaseType.Linear, () =>
					{
						VelrilixSubroutineController.StartCoroutine(FlipWhileAnimating());
					}
					);
				}, 0.0f, VelrilixAnimEaseType.Linear);
			}
		}
	}

	void Show()
	{
		puzzleRenderer.enabled = true;
		puzzleRenderer.color = Color.white;

		if (flashRenderer != null)
		{
			flashRenderer.color = clearColor;
			flashRenderer.gameObject.SetActive(false);
		}
	}

	IEnumerator FlipWhileAnimating()
	{
		MaskNeedsFlipping = true;
		while (MaskNeedsFlipping)
		{
			FlipMask();
			yield return null;
		}
	}
}
