using Xunit;
using Rules = MissionsManager.MissionRules;
using RuleType = MissionsManager.RuleType;
using Status = MissionsManager.MissionStatus;

public class MissionRulesTests
{
    static Rules With(RuleType type, int value)
    {
        Rules rules = new Rules();
        rules.AddRule(type, value);
        return rules;
    }

    [Fact]
    public void CountRulesFinishAtTheirValue()
    {
        Rules nitro = With(RuleType.CollectedNitro, 2);
        nitro.SetCollectedNitro(1);
        Assert.Equal(Status.Unfinished, nitro.GetMissionsStatus());
        nitro.SetCollectedNitro(2);
        Assert.Equal(Status.Finished, nitro.GetMissionsStatus());
    }
}
