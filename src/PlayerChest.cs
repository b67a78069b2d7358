/*
 * Plays open and close animations on a built chest. One second after opening, it reports the
 * opening with its BuildBlock's uniqueId. While open, it listens for the loot-close event so it
 * can close itself.
 */
using Survival.Building;
using UnityEngine;

public class PlayerChest : MonoBehaviour
{
	private Animator _anim;

	private BuildBlock _buildBlock;

	/// <summary>
	/// Fetched lazily and cached on first access.
	/// </summary>
	private Animator anim
	{
		get
		{
			if (_anim == null)
			{
				_anim = GetComponent<Animator>();
			}
			return _anim;
		}
	}

	private BuildBlock buildBlock
	{
		get
		{
			if (_buildBlock == null)
			{
				_buildBlock = GetComponent<BuildBlock>();
			}
			return _buildBlock;
		}
	}

	public void Open()
	{
		Invoke("InvokeOpen", 1f);
		anim.Play("Open");
		Events.instance.AddListener<EventLootClose>(ListenerLootClose);
	}

	private void InvokeOpen()
	{
		WorldEvents.PlayerChestOpen(buildBlock.uniqueId);
	}

	public void Close()
	{
		anim.Play("Close");
		Events.instance.RemoveListener<EventLootClose>(ListenerLootClose);
	}

	private void ListenerLootClose(EventLootClose arg)
	{
		Close();
	}
}
