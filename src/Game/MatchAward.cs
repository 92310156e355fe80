namespace Game
{
	// Award_3..Award_10 are the run lengths 3..10 (MatchTracker casts the count), with Award_Rainbow right after;
	// player awards lie in 2..27, enemy awards in 28..32 (MatchTracker); the system awards rank above all, as Tile keeps the highest.
	public enum MatchAward
	{
		None = 0,
		Award_Adjacent = 2,
		Award_3 = 3,
		Award_3StraightLine = 3,
		Award_4 = 4,
		Award_5 = 5,
		Award_6 = 6,
		Award_7 = 7,
		Award_8 = 8,
		Award_9 = 9,
		Award_10 = 10,
		Award_Rainbow = 11,
		Award_Line = 12,
		Award_Cross = 13,
		Award_LineLine = 14,
		Award_LineCross = 15,
		Award_CrossCross = 16,
		Award_SuperRainbow = 17,
		Award_LineRainbow = 18,
		Award_CrossRainbow = 19,
		Award_Blast1x1 = 20,
		Award_Blast3x3 = 21,
		Award_Blast5x5 = 22,
		Award_BlastRainbow = 23,
		Award_StrikeWhip = 24,
		Award_StrikeMonkey = 25,
		Award_EnemyHit = 28,
		Award_EnemyBlast3x3 = 29,
		Award_EnemyCross1x1 = 30,
		Award_SysAutoDestruct = 33,
		Award_SysShuffleOut = 34,
	}
}
