using System.Collections;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public partial class PlaygroundController
{
    /// <summary>
    /// Closes the task list and starts play. The state leaves ShowingTask at once, so neither the
    /// click in ShowTask nor the 2 s wait in ShowTaskroutine calls this twice. The paper and mom
    /// slide back to where InitTaskScene put them, and the round starts once they are away.
    /// </summary>
    public void ClikListTask()
    {
        gameState = GameStates.Idle;
        faderForLists.DOFade(0f, 0.5f).SetEase(Ease.Linear);
        taskList.DOLocalMove(new Vector3(200, -12, 0), 0.5f);

        // Good i goes back to task bar slot i, where CreateList first put it.
        for (int i = 0; i < taskGoodsList.Count; i++)
        {
            Transform good = taskGoodsList[i].transform;
            good.parent = taskGoodsPlaceholdersList[i];
            good.DOLocalMove(zeroVec, 0.5f);
            good.DOScale(oneVec, 0.5f);
        }

        // InitGUI parks the task bar at y 10; y 0 is its place on screen.
        taskGUI.DOMoveY(0f, 0.3f);
        taskMom.DOLocalMove(new Vector3(20, 0, 0), 0.5f).OnComplete(() =>
        {
            gameTaskHolder.SetActive(false);
            Go();
            // The trolley tutorial runs on the first game only.
            if (countOfOpenGame == 1)
            {
                isTutorial = true;
                trolleyTutorial = new TrolleyTutorial();
                StartTutorial();
            }
        });
    }

    /// <summary>
    /// The result for an empty trolley: the paper InitResult laid out shows the task goods one by
    /// one, and each good that is not in the trolley gets its cross. Then mom ends the round.
    /// </summary>
    IEnumerator ShowResultine()
    {
        yield return null;
        Vector3 scaleSmall = oneVec * 1.6f;
        Vector3 scaleBig = oneVec * 1.8f;
        faderForLists.DOFade(0.4f, 0.5f).SetEase(Ease.Linear);

        for (int i = 0; i < taskGoodsList.Count; i++)
        {
            AudioController.PlaySound("buublePop");
            yield return taskGoodsList[i].transform.DOScale(scaleBig, 0.4f).SetEase(Ease.OutBack)
                .WaitForCompletion();
            if (!IsCompleteTask(i))
                taskPapreListCrosses[i].DOScale(scaleSmall, 0.2f);
        }

        // As the result lists do, mom comes 2 s after the last good.
        yield return new WaitForSeconds(2f);
        isResultCompleted = true;
        MomEndSays();
    }
}
