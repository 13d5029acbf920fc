/*
 * Checks the remote config through its static getters and through RemoteConfigObject.OnValidate,
 * which calls back with a key's value when the key is enabled and calls the disable action
 * otherwise. The first two tests read Config.Instance and step one frame so the defaults exist
 * before any key is asked. The getter test steps no frame, so values set by SetKeyCheat are
 * readable at once.
 */
using UnityEngine;
using Config = WelbeVel.RemoteConfig.RemoteConfig;
using WelbeVel.RemoteConfig;
using Xunit;

namespace WelbeVel.Tests
{
    public class J08_RemoteConfig_Tests : GameTest
    {
        /// <summary>
        /// Returns which callback OnValidate took for a key, with the enabled value appended, so
        /// one string shows both the branch and the value.
        /// </summary>
        private static string Validate(string key)
        {
            // Stays "none" if OnValidate calls neither callback, which keeps a silent key apart
            // from a disabled one.
            string outcome = "none";
            new RemoteConfigObject { Key = key }.OnValidate(value => outcome = "enabled " + value, () => outcome = "disabled");
            return outcome;
        }

        [Fact]
        public void Start_EnablesTheKeysWhoseDefaultIsAboveZero()
        {
            // Instance is read though the variable is never used: the frame stepped next has to
            // find the config object already made.
            var config = Config.Instance;
            FrameLoop.Step(); // RemoteConfig.Start sets the defaults and registers them

            Assert.Equal("enabled 1", Validate("gdpr"));
            // Defaults that are values rather than flags pass through: 600 is above zero, so the
            // key is enabled with its default as the value.
            Assert.Equal("enabled 600", Validate("fullscreen_offer_cooldown"));
            // Keys whose default is not above zero take the disable path.
            Assert.Equal("disabled", Validate("houseads"));
            Assert.Equal("disabled", Validate("christmas"));
        }

        [Fact]
        public void AKeyAskedAgain_AnswersAsBefore()
        {
            var config = Config.Instance;
            FrameLoop.Step(); // RemoteConfig.Start sets the defaults and registers them
            var enabled = new RemoteConfigObject { Key = "gdpr" };
            var disabled = new RemoteConfigObject { Key = "houseads" };
            // These first checks carry no callbacks; they only make each key answer once before
            // the repeat below.
            enabled.OnValidate();
            disabled.OnValidate();

            string outcome = "none";
            // gdpr is enabled, so the disable action must stay unused, and the null enable action
            // is passed on the path the call takes without the test failing.
            enabled.OnValidate(null, () => outcome = "disabled");
            Assert.Equal("none", outcome);
            disabled.OnValidate(null, () => outcome = "disabled");
            Assert.Equal("disabled", outcome);
        }

        [Fact]
        public void Getters_ParseTheStoredValueOrFallBackToTheirDefault()
        {
            // SetKeyCheat stores the strings as given; each getter below then parses the same raw
            // text its own way.
            Config.SetKeyCheat("j08_true", "true");
            Config.SetKeyCheat("j08_one", "1");
            Config.SetKeyCheat("j08_two", "2");
            Config.SetKeyCheat("j08_word", "often");
            Config.SetKeyCheat("j08_float", "2.5");

            Assert.True(Config.GetBool("j08_true"));
            // "1" counts as true, like "true".
            Assert.True(Config.GetBool("j08_one"));
            // A number other than 1 reads as false even with a true default, while an unparsable
            // word such as "often" falls back to the default.
            Assert.False(Config.GetBool("j08_two", true));
            Assert.True(Config.GetBool("j08_word", true));
            Assert.Equal(7, Config.GetInt("j08_word", 7));
            Assert.Equal(2, Config.GetLong("j08_two"));
            Assert.Equal(2.5f, Config.GetFloat("j08_float"));
            Assert.Equal("fallback", Config.GetString("j08_absent", "fallback"));
        }
    }
}
