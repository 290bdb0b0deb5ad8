/*
 * Checks level rules on LevelData built in memory. A story level is available but playable only
 * once enough quests are complete. A quest level is playable only once made available. A survival
 * level reopens from its save, keeps its progress for the same event id and resets for a new one.
 */
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelRulesTests
    {
        private static LevelData Data(LevelType type, int requiredQuests = 0)
        {
            var data = ScriptableObject.CreateInstance<LevelData>();
            // The asset name follows the type, and the survival test reuses it as the json name.
            data.name = type.ToString();
            data.type = type;
            data.requiredCompleteQuests = requiredQuests;
            return data;
        }

        [Fact]
        public void LevelTypesDecideWhatCanBePlayed()
        {
            var story = Level.CreateLevel(Data(LevelType.Story, requiredQuests: 2));
            var quest = Level.CreateLevel(Data(LevelType.Quest));

            Assert.True(story.Available);
            Assert.False(story.IsCanPlay());
            story.CurrentCompleteQuests = 5;
            // Setting 5 reads back as 2, so the count is capped at the required number, which is
            // then enough to play.
            Assert.Equal(2, story.CurrentCompleteQuests);
            Assert.True(story.IsCanPlay());

            Assert.False(quest.IsCanPlay());
            quest.Available = true;
            Assert.True(quest.IsCanPlay());
        }

        [Fact]
        public void SavedLevelReopensAndSurvivalRestartsOnANewEvent()
        {
            var data = Data(LevelType.Survival);
            var survival = (SurvivalLevel)Level.CreateLevel(data);
            survival.Init(new SurvivalJson { name = data.name, id = 3, startTime = 1000 });
            survival.CompletedNumber = 4;
            var save = survival.Save();

            var loaded = (SurvivalLevel)Level.CreateLevel(data);
            loaded.Load(save);
            Assert.True(loaded.Open);
            // Same id 3 as before, so the loaded count of 4 survives; id 4 next is a new event,
            // clearing the count and taking the new start time.
            loaded.Init(new SurvivalJson { name = data.name, id = 3, startTime = 1000 });
            Assert.Equal(4, loaded.CompletedNumber);
            loaded.Init(new SurvivalJson { name = data.name, id = 4, startTime = 2000 });
            Assert.Equal(0, loaded.CompletedNumber);
            Assert.Equal(2000, loaded.StartTime);
        }
    }
}
