using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Help and contact, opened from the hub and from the settings: the config's help topics (FAQ
/// categories) in their order, the text of the one picked, and the player's id and app version
/// for the player to quote to support.
/// </summary>
public class ContactUsDialog : BaseDialog
{
	[SerializeField] SAUIGrid topicGrid;
	[SerializeField] ButtonSymbol topicPrefab;
	[SerializeField] UILabel topicTitleLabel;
	[SerializeField] UILabel topicBodyLabel;
	[SerializeField] UILabel playerInfoLabel;

	public static ContactUsDialog Show()
	{
		return RootUI.AddDialogPrefab<ContactUsDialog>(ResourceLoader.Instance.Load("UI/dialogs/ContactUsDialog"));
	}

	protected override void Start()
	{
		base.Start();

		var topics = new List<FaqCategory>(Config.Shared.faqCategories);
		topics.RemoveAll(t => t == null);
		topics.Sort((a, b) => a.order.CompareTo(b.order));
		if (topicGrid != null && topicPrefab != null) {
			topicGrid.Populate(topicPrefab, topics, (button, topic) => {
				button.SetText(Lang.Tran(topic.title));
				button.ResetOnClick(b => ShowTopic(topic));
			});
		}
		ShowTopic(topics.Count > 0 ? topics[0] : null);

		string clide = Session.HasProfile ? Session.Instance.Profile.Clide : string.Empty;
		PopulateUtil.Populate(playerInfoLabel, Lang.Tran("contact-us-player-info", new Dictionary<string, string> {
			{ "Id", clide },
			{ "Version", Application.version },
		}, "Player ID: [Id]\nVersion: [Version]"));
	}

	/// <summary>
	/// Shows the topic's title and text; with no topic, both are empty.
	/// </summary>
	public void ShowTopic(FaqCategory topic)
	{
		PopulateUtil.Populate(topicTitleLabel, topic == null ? string.Empty : Lang.Tran(topic.title));
		PopulateUtil.Populate(topicBodyLabel, topic == null ? string.Empty : Lang.Tran(string.IsNullOrEmpty(topic.body) ? topic.desc : topic.body));
	}
}
