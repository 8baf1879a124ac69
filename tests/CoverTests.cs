/*
 * With lifes 7 and coins 12 saved, loading Cover must show 07 on LifeCounter and 12 on CoinsText.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoverTests : Play
    {
        [Fact]
        public void CoverShowsSavedLivesPaddedToTwoDigits()
        {
            Saved(("lifes", 7), ("coins", 12));
            Run("load Cover");
            Assert.Equal("07", TextOf("LifeCounter"));
            Assert.Equal("12", TextOf("CoinsText"));
        }
    }
}
