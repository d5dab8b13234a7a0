/*
 * A grid slot that holds a flow colour and can also act as a seedling. Setting FlowColor tints the
 * grid sprite, and also the payload for seedlings that have one. Setting IsSeedling toggles the
 * payload and recolours it. ResetFlow clears the colour only on non-seedling slots, and UpdateName
 * tags the object with its coordinates.
 */
using System;
using UnityEngine;


[SelectionBase]
public class FlowSlot : AnimatedSeedling
{
	[SerializeField] private SpriteRenderer _spriteGrid = null;

	public SpriteRenderer SpriteGrid
	{
		get
		{
			return _spriteGrid;
		}
	}

	private bool _isSeedling = false;
	public bool IsSeedling
	{
		get
		{
			return _isSeedling;
		}
		set
		{
			_isSeedling = value;
			if (_payload)
			{
				_payload.SetActive(_isSeedling);
			}
			SetColor(FlowColor.ToSeedlingColor());
		}
	}

	private FlowColor _flowColor = FlowColor.None;
	public FlowColor FlowColor
	{
		get
		{
			return _flowColor;
		}
		set
		{
			_flowColor = value;
			if (SpriteGrid)
			{
				SpriteGrid.color = _flowColor.ToUnityColor();
				if (_isSeedling && _payload)
				{
					SetColor(FlowColor.ToSeedlingColor());
				}
			}
		}
	}

	protected override void SpawnSmoothMovesPayload()
	{
		base.SpawnSmoothMovesPayload();
		if (_payload)
		{
			_payload.SetActive(_isSeedling);
			SetColor(FlowColor.ToSeedlingColor());
		}
	}

	public void ResetFlow()
	{
		if (!IsSeedling)
		{
			FlowColor = FlowColor.None;
		}
	}

	public void UpdateName(
		int i,
		int j)
	{
		name = name.Replace("(Clone)", string.Empty);
		name = name.Replace("Template", string.Empty);
		name = name + "_(" + i + ", " + j + ")";
		if (IsSeedling)
		{
			name += "_Seedling";
		}
	}
}
