/*
 * Draws 4000 times from weights 0, 1 and 3. A zero weight must never come up. Common should appear
 * about three times as often as rare, and the 2x to 4x bound allows for randomness.
 */
using System.Collections.Generic;
using Xunit;

namespace WelbeVel.Tests
{
    public class WeightedRandomizerTests
    {
        [Fact]
        public void TakeOne_NeverPicksAZeroWeightAndFollowsTheWeights()
        {
            var randomizer = WeightedRandomizer.From(new Dictionary<string, int> { { "never", 0 }, { "rare", 1 }, { "common", 3 } });
            var counts = new Dictionary<string, int> { { "never", 0 }, { "rare", 0 }, { "common", 0 } };
            for (int i = 0; i < 4000; i++)
                counts[randomizer.TakeOne()]++;

            Assert.Equal(0, counts["never"]);
            Assert.InRange(counts["common"], 2 * counts["rare"], 4 * counts["rare"]);
        }
    }
}
