using UnityEngine;

public class AlertWindowController : WindowController
{
	public Velrilix.Framework.Casual.Alert alert;

	public ParticleSystem cherries;

	public ParticleSystem coins;

	public GameObject collectButton;

	public static string AlertWindowViewPrefab = "Prefabs/LobbyView/AlertWindowView";

	/// <summary>
	/// Keeps the alert and enables closing by the back button.
	/// </summary>
	public void Setup(Velrilix.Framework.Casual.Alert _alert)
	{
		Setup();

		this.alert = _alert;

		this.showCloseButton = DialogController.ConditionalBool.True;
		this.SetBackButtonAsCloseButton();
	}

	/// <summary>
	/// The current alert document (RDAlert) holds an image and a schedule but no promo items, so
	/// there is nothing to award; the collect button that calls this stays hidden (see Start).
	/// </summary>
	public void AwardPromoItems()
	{
	}

	public override void Start()
	{
		base.Start();
		// Runs in Start, after Setup has assigned the alert; a missing UrlSpriteRenderer child
		// throws here.
		this.gameObject.GetComponentInChildren<UrlSpriteRenderer>().Url = alert.imageUrl;

		// The collect button is always hidden.
		this.collectButton.gameObject.SetActive( false );
	}
}
