/*
 * Each test plays the game through its screens by named calls and checks one thing a run inherits.
 * An equipment taken through the free item pick must carry only its own skill. A monster saved
 * before the run must fill the succession slot that the rebirth store unlocks. Clearing a
 * challenge on normal must grant the reward its popup names. A last test walks every challenge's
 * reward table and requires that no reward unlock appears twice.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>An equipment's own skill, the monsters a run may pass on, a challenge's reward on normal.</summary>
public class InheritTests : EmptySaveAfterEach
{
    [Fact]
    public void AFlameBladeGivesValorAndNoBasicAttack()
    {
        Game.ToTree();
        Game.Play("call pageDefence.OnFreeSelectItem eEquipment", "wait 0.5");
        // The detail is opened with the Flame Blade's list item, so GetFreeSelectItem takes that
        // item and not whichever entry the list shows first.
        pageDefence.obj.OnFreeSelectItemDetail(Game.Live<DicItem>().First(d => d.equipmentData != null && d.equipmentData.strName == "Flame Blade"));
        Game.Play("call pageDefence.GetFreeSelectItem", "wait 0.5");
        // The demon lord is excluded so that the equipment goes to an ordinary monster.
        var card = Game.Live<ScrollItemCard>().First(c => c.eCardCmd == CardCmd.eMonEquipmentSet && c.dataPlayerMonster != GC.current.dataMW);
        card.OnClick();
        Game.Play("call pageDefence.OnMWComposeConfirm", "wait 4");
        // Single requires exactly one equipment on that monster, and that equipment's skills must
        // be eValor alone.
        Assert.Equal(new[] { SkillKey.eValor }, card.dataPlayerMonster.listNewEquipment.Single().listSkill);
    }

    [Fact]
    public void AnImpFromTheLastRunTakesASuccessionSlot()
    {
        Game.Boot();
        // The account gets rebirth level 10, then the pack is bought and its succession-monster
        // item unlocked, all before the title wizard is walked.
        GC.nUserRebirthLv = 10; GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1); GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eSuccessionMon);
        PlayerMonsterData imp = GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(1));
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        Game.Live<ScrollItemSuccPlayerMon>().Single(i => i.data == imp).OnClick();
        Assert.Contains("textSuccCnt: \"1/1\"", Player.Show());
    }

    [Fact]
    public void MetronomeOnNormalUnlocksTheDemonLordItsPopupNames()
    {
        Game.Boot();
        GC.nClearDiff = 10;
        // Clear difficulty 10 and an easy clear of Metronome are recorded before the title, so the
        // challenge list offers Metronome with its normal mode.
        GC.current.dictChallenge[ChallengeBattleKey.eMetronome] = new PlayerChallengeBattle { eKey = ChallengeBattleKey.eMetronome, nEasyClear = 1 };
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectChallengeBattle", "call pageTitle.OnNext",
            "call pageTitle.ViewChallengeBattle", "call PopupChallengeBattle.SelectNormal", "call PopupChallengeBattle.SelectChallenge", "call pageTitle.OnNext", "wait 4",
            "call pageDefence.OnChallengeClear", "call PopupChallengeClear.GetReward");
        Assert.Contains("Reward: Demon Lord <Emma>", Player.Show());
        // Beyond the popup text, the unit with ID 1004 must also be in BData.listUnlockMawang.
        Assert.Contains(BData.GetUnit(1004), BData.listUnlockMawang);
    }

    [Fact]
    public void EachChallengeRewardIsAnUnlockOfItsOwn()
    {
        Game.Boot();
        var seen = new HashSet<string>();
        foreach (ChallengeBattleData data in BData.dictChallengeBattle.Values)
            for (int i = 0; i < data.listReward.Count; i++)
            {
                // Nothing grants an eEtc reward; a relic unlock must be a locked relic that a run can draw.
                Assert.NotEqual(ItemType.eEtc, data.listRewardType[i]);
                // Maseog and rebirth-store rewards are skipped, so only the other reward kinds
                // have to be unique across challenges.
                if (data.listRewardType[i] == ItemType.eMaseog || data.listRewardType[i] == ItemType.eRebirthStoreItem) continue;
                // The key joins the type and the reward string, so the same name under two types
                // counts as two rewards; the failure message names the challenge and the repeated
                // reward.
                Assert.True(seen.Add(data.listRewardType[i] + data.listReward[i]), data.eKey + " " + data.listReward[i]);
                if (data.listRewardType[i] != ItemType.eRelic) continue;
                // A relic reward is stored as a RelicKey name; Enum.Parse throws on any other
                // string, and that fails the test.
                RelicData relic = BData.GetRelic((RelicKey)System.Enum.Parse(typeof(RelicKey), data.listReward[i]));
                Assert.True(relic.bLock && !relic.bEvent, relic.strName);
            }
    }
}
