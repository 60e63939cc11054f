/*
 * List item that shows an alliance member's name and role icon and hands itself to the callback
 * given to Set when clicked.
 */
using System;
using UnityEngine;

public class AllianceMemberItem : MonoBehaviour, Symbolic
{
	[SerializeField] UILabel nameLabel;
	[SerializeField] UILabel descLabel;
	[SerializeField] UISprite iconSprite;
	[SerializeField] ButtonSymbol button;

	public Transform ContextOverlaySpawnPoint;

	Action<AllianceMemberItem> onClick;

	public AllianceMember Member;

	void Awake()
	{
		if (button != null)
		{
			button.OnClick += OnClickCallback;
		}
	}

	public void Set(AllianceMember member, Action<AllianceMemberItem> callback)
	{
		Member = member;

		// A null member leaves the labels untouched but still replaces the click callback.
		if (Member != null)
		{
			if (nameLabel)
				nameLabel.text = member.Name;

			if (descLabel)
				descLabel.text = string.Empty;

			if (iconSprite)
				ResourceLoader.Instance.LoadInto(iconSprite, member.Role.icon, true);
		}

		onClick = callback;
	}

	void OnClickCallback(ButtonSymbol button)
	{
		if (onClick != null)
			onClick(this);
	}
}
