/*
 * Hero move ability component for this game; its per-frame work comes from the base ability's
 * update.
 */
using UnityEngine;

[AddComponentMenu( "GamePlay Systems/RalraFen/Hero Ability/RalraFen Move" )]
public class RalraFenAbilityMove : HeroAbilityMove
{
	public override void		OnUpdate()
	{
		base.OnUpdate();
	}

	void						Start()
	{
	}

	void						Update ()
	{
	}
} // RalraFenAbilityMove
