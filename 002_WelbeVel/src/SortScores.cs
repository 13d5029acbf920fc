/*
 * Sorts a list of network scores in place by more kills first, breaking ties by fewer deaths;
 * equal kills and deaths compare as equal.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SortScores {
	static System.Comparison<NetworkScores> comparison;

	public static void NetworkSort (this List<NetworkScores> scores) {
		scores.Sort (new System.Comparison<NetworkScores> ((NetworkScores x, NetworkScores y) => {
			if (x.Kills < y.Kills) {
				return 1;
			} else if (x.Kills == y.Kills) {
				if (x.Deaths > y.Deaths) {
					return 1;
				} else if (x.Deaths == y.Deaths) {
					return 0;
				} else {
					return -1;
				}
			} else {
				return -1;
			}
		}));
	}
}
