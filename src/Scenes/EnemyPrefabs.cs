/*
 * BuildEnemySet makes one brain and one atlas and hands both to Enemy for each of the four types,
 * so all four prefabs share those objects. Enemy names each sprite as the type name plus _Idle_01,
 * which matches the entries Atlas adds for the same four names. Brain builds its transition table
 * with loops instead of a flat list. The finished set gets a weight of 1 in each of its four type
 * slots.
 */
using UnityEngine;

// The enemies of the board: one prefab a type of the maps' spawners (Cloud, Lock, Money, Glasses), each a sprite with
// its GameAnimSequencer and a brain that starts in EnemyStateSpawning, gathered in the EnemySet with their weights.
public static class EnemyPrefabs
{
	public static EnemySet BuildEnemySet()
	{
		EnemySet enemySet = new GameObject("EnemySet").AddComponent<EnemySet>();
		LbStateMachine brain = Brain();
		UIAtlas atlas = Atlas();
		// The Money prefab uses EnemyType.Costly, while its sprite and atlas entry keep the name
		// Money.
		enemySet.maEnemyPrefab[0] = Enemy("Cloud", ActorEnemy.EnemyType.Cloud, brain, atlas);
		enemySet.maEnemyPrefab[1] = Enemy("Lock", ActorEnemy.EnemyType.Lock, brain, atlas);
		enemySet.maEnemyPrefab[2] = Enemy("Money", ActorEnemy.EnemyType.Costly, brain, atlas);
		enemySet.maEnemyPrefab[3] = Enemy("Glasses", ActorEnemy.EnemyType.Glasses, brain, atlas);
		// Slots 0 to 3 each get weight 1, equal for the four prefabs set above.
		for (int i = 0; i < 4; i++)
		{
			enemySet.maZombieTypeWeight[i] = 1;
		}
		Engine.MakePrefab(enemySet.gameObject);
		return enemySet;
	}

	// Each time it thinks, an enemy wanders or hunts the hero, even odds; it drops loot when it dies.
	static ActorEnemy Enemy(string name, ActorEnemy.EnemyType enemyType, LbStateMachine brain, UIAtlas atlas)
	{
		GameObject go = new GameObject("Enemy_" + name);
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = name + "_Idle_01";
		sprite.depth = (int)Game.SpriteDepth.ActorDepth;
		GameAnimSequencer sequencer = go.AddComponent<GameAnimSequencer>();
		sequencer.mMethod = GameAnimSequencer.AnimMethod.Sprite;
		sequencer.mTargetFPS = GameAnimState.mcDefaultFPS;
		sequencer.mAnimStateIdle = new GameAnimState(name + "_Idle", string.Empty, 0);
		sequencer.maAnimStates = new GameAnimState[0];
		ActorEnemy enemy = go.AddComponent<ActorEnemy>();
		enemy.type = Actor.Type.Enemy;
		enemy.mEnemyType = enemyType;
		enemy.mEnemyBehavior = ActorEnemy.EnemyBehavior.LootBag;
		enemy.mMoodDefault = Actor.Mood.Wander;
		enemy.maMoodWeight[0] = 1;
		enemy.maMoodWeight[1] = 1;
		// Speeds rise from move 0.15 to jog 0.2 to run 0.25. Each enemy has one hit point and
		// moves one grid cell at a time.
		enemy.mAttentionSpan = 3f;
		enemy.mHealthMax = 1;
		enemy.mSpeedMove = 0.15f;
		enemy.mSpeedJog = 0.2f;
		enemy.mSpeedRun = 0.25f;
		enemy.mGridCellsPerMove = 1;
		enemy.mUseCenterOfMass = true;
		enemy.mUseDefaultBounds = true;
		enemy.mRealTimeAttackTimer = 0.5f;
		enemy.mTurnBasedAttackTimer = 1;
		enemy.strCueDeath = "EnemyDeath";
		enemy.stateMachinePrefab = brain;
		Engine.MakePrefab(go);
		return enemy;
	}

	// What each enemy state queues leads on; death and the board's hold reach the enemy from any of them.
	static LbStateMachine Brain()
	{
		LbStateMachine machine = new GameObject("EnemyBrain").AddComponent<LbStateMachine>();
		machine.mInitialState = "EnemyStateSpawning";
		string[] thinking = { "EnemyStateIdle", "EnemyStateWander", "EnemyStateChase", "EnemyStateFlee", "EnemyStateAttack" };
		machine.AddTransition("EnemyStateSpawning", LbEventID.Exit, "EnemyStateIdle");
		machine.AddTransition("EnemyStateIdle", LbEventID.ActorPatrol, "EnemyStateWander");
		machine.AddTransition("EnemyStateIdle", LbEventID.ActorChase, "EnemyStateChase");
		// Traced through the loop, Idle gains only Flee and Attack, Flee gains Exit and Attack,
		// and Attack gains Exit and Flee. Wander and Chase gain all three, and no state gets a
		// transition back to itself.
		foreach (string state in thinking)
		{
			if (state != "EnemyStateIdle")
			{
				machine.AddTransition(state, LbEventID.Exit, "EnemyStateIdle");
			}
			if (state != "EnemyStateFlee")
			{
				machine.AddTransition(state, LbEventID.ActorFlee, "EnemyStateFlee");
			}
			if (state != "EnemyStateAttack")
			{
				machine.AddTransition(state, LbEventID.Attack, "EnemyStateAttack");
			}
		}
		// ActorDeath is added from all seven states, Hold included, but EnemyHoldBegin from only
		// six, so a held enemy can still die but isn't put on hold again.
		foreach (string state in new string[] { "EnemyStateSpawning", "EnemyStateIdle", "EnemyStateWander", "EnemyStateChase", "EnemyStateFlee", "EnemyStateAttack", "ActorStateHold" })
		{
			machine.AddTransition(state, LbEventID.ActorDeath, "EnemyStateDeath");
			if (state != "ActorStateHold")
			{
				machine.AddTransition(state, LbEventID.EnemyHoldBegin, "ActorStateHold");
			}
		}
		machine.AddTransition("ActorStateHold", LbEventID.EnemyHoldEnd, "EnemyStateIdle");
		// Death's Exit leads back to spawning, so the same enemy runs the whole cycle again.
		machine.AddTransition("EnemyStateDeath", LbEventID.Exit, "EnemyStateSpawning");
		Engine.MakePrefab(machine.gameObject);
		return machine;
	}

	/// <summary>
	/// Unlike BoardPrefab's cached atlas, each call here makes a new atlas; BuildEnemySet calls it
	/// once.
	/// </summary>
	static UIAtlas Atlas()
	{
		UIAtlas atlas = new GameObject("EnemyAtlas").AddComponent<UIAtlas>();
		foreach (string name in new string[] { "Cloud", "Lock", "Money", "Glasses" })
		{
			atlas.spriteList.Add(new UISpriteData { name = name + "_Idle_01", width = 24, height = 24 });
		}
		Engine.MakePrefab(atlas.gameObject);
		return atlas;
	}
}
