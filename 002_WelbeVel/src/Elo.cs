using UnityEngine;

public static class Elo {

	public class MatchResult {
		public int PlayerElo;

		public int[] EnemyEloes;

		/// <summary>
		/// All ranks relative to enemies. Should be [0;1] with 0.5 being draw
		/// </summary>
		public float[] RelativePositionsToEnemies;
	}

	//NOTE: THE ELO ALGORITHM ASSUMES THAT, ON EQUAL ELO'S, A DRAW SHOULD MATTER THE SAME FOR THE ELO UPDATE
	//THIS DOESN'T HAVE TO BE THE CASE FOR SCOREBOARDS. (LESS UP IN 0.1 INSTEAD OF 0.5)
	public static int GetNewElo(MatchResult result) {

		// Zero enemies makes the K division below throw DivideByZeroException.
		int activeEnemies = result.EnemyEloes.Length;

		float[] expectedScores = new float[activeEnemies];
		for (int i = 0; i < activeEnemies; i++) {
			// Standard logistic expectation: equal ratings give 0.5, and an enemy 400 higher gives
			// about 0.09.
			expectedScores[i] = 1 / (1 + Mathf.Pow(10, (result.EnemyEloes[i] - result.PlayerElo) / 400f));
		}

		// Integer division before the float conversion: 3 enemies give K = 10, not 10.67. Against
		// one equal enemy, a win adds 16.
		float K = 32 / activeEnemies;
		float newElo = result.PlayerElo;
		for (int i = 0; i < activeEnemies; i++) {
			newElo += K * (result.RelativePositionsToEnemies[i] - expectedScores[i]);
		}

		return Mathf.RoundToInt (newElo);

	}
}
