using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class JaTmpTests : GameTest
{
    readonly ITestOutputHelper o; public JaTmpTests(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Unlock()
    {
        Boot();
        TutorialController.instance.tutorialPlayerData.step = 2;
        TutorialController.instance.SaveTutorialData();
        Boot();
        Run("wait 3");
        GameManager.instance.lastResult = LevelResult.WIN;
        GameManager.instance.currentLvlType = QuestType.COLLECT_ADN;
        PlayerProperties.instance.playerData.levelData.level = 5;
        SceneLoader.instance.LoadScene(1);
        var tc = TutorialController.instance;
        string S() => tc.currentStep == null ? "none" : tc.currentStep.stepID + "/" + tc.currentStep.group._currentAction + " " + tc.currentStep.currentAction.actionState;
        o.WriteLine(S());
        Run("wait 4"); o.WriteLine(S() + " " + tc.messageBehaviour.messageDescription.text);
        Run("call TutorialController OnClickContinue"); Run("wait 2"); o.WriteLine(S() + " " + tc.messageBehaviour.messageDescription.text + " hand " + tc.hand.activeSelf);
        o.WriteLine(Run("call GiftManager OnClickTake")); Run("wait 2"); o.WriteLine(S()+ " hand " + tc.hand.activeSelf);
        o.WriteLine(Run("call MenuManager PlayRescueLevel 3")); Run("wait 3"); o.WriteLine(S() + " " + GameManager.instance.worldType + " " + GameManager.instance.currentLvlType);
    }
}
