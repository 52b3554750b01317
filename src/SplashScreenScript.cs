/*
 * Fills four lists of localized tip strings at Awake, then the LoadGameScene coroutine, which a
 * caller must start, loads one of two scenes by the saved quality setting. The load is held back
 * from activating while the loading text is swapped between quarters, and is let through once
 * loading progress reaches 0.9.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SplashScreenScript : MonoBehaviour
{
    private bool _isLoadFinished = false;
    private AsyncOperation asyncLoad;

    public tk2dTextMesh LoadingText;

    public List<string> firstQuarter; // 1분기
    public List<string> secondQuarter; // 2분기
    public List<string> thirdQuarter; // 3분기
    public List<string> lastQuarter; // 4분기

    /// <summary>
    /// Only 1 and 0 select a scene in LoadGameScene; PlayerPrefs.GetInt returns 0 when the key is
    /// missing.
    /// </summary>
    private int isHighQuality;

    void Awake()
    {
        isHighQuality = PlayerPrefs.GetInt("Quality");
        firstQuarter = new List<string>();
        secondQuarter = new List<string>();
        thirdQuarter = new List<string>();
        lastQuarter = new List<string>();

        InitStrings();
    }

    /// <summary>
    /// Each list gets exactly four entries, so any index from 0 to 3 is valid in all of them.
    /// </summary>
    private void InitStrings()
    {
        firstQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FIRST_1"));
        firstQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FIRST_2"));
        firstQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FIRST_3"));
        firstQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FIRST_4"));

        secondQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("SECOND_1"));
        secondQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("SECOND_2"));
        secondQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("SECOND_3"));
        secondQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("SECOND_4"));

        thirdQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("THIRD_1"));
        thirdQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("THIRD_2"));
        thirdQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("THIRD_3"));
        thirdQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("THIRD_4"));

        lastQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FOURTH_1"));
        lastQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FOURTH_2"));
        lastQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FOURTH_3"));
        lastQuarter.Add(tk2dTextMeshExtentions.GetTextWithProperLanguage("FOURTH_4"));
    }

    public IEnumerator LoadGameScene()
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        // Lets the unload calls above settle for a moment before the scene load begins.
        yield return new WaitForSeconds(0.2f);

        if (isHighQuality == 1)
        {
            asyncLoad = Application.LoadLevelAsync(3);
        }
        else if (isHighQuality == 0)
        {
            asyncLoad = Application.LoadLevelAsync(4);
        }

        // LoadScene 하고 바로 LoadGameScene 을 호출하면, 현재씬으로써 LoadScene 이 종료될 수 있기 때문에 이번엔 false 로 했다.
        asyncLoad.allowSceneActivation = false;

        // The integer Random.Range excludes its upper bound, giving 0 to 3. The same index is used
        // in all four lists, so the tips shown come from one matching set.
        int selectedStrIdx = Random.Range(0, 4);
        int curIndex = 0;

        // While activation is held back, Unity's load progress stops at 0.9, so 0.9 is the exit
        // point rather than 1.0.
        while (asyncLoad.progress < 0.9f)
        {
            // Each pass writes at most one quarter's text, from the first branch whose progress
            // bound and curIndex check both hold, then increments curIndex.
            if (asyncLoad.progress <= 0.25f && curIndex != 1)
            {
                LoadingText.text = Utilities.ToTitleCase(firstQuarter[selectedStrIdx], Utilities.TitleCase.All);
                // tk2dTextMesh only rebuilds its mesh from the new text on Commit.
                LoadingText.Commit();
                curIndex++;
            }
            else if (asyncLoad.progress <= 0.50f && curIndex != 2)
            {
                LoadingText.text = Utilities.ToTitleCase(secondQuarter[selectedStrIdx], Utilities.TitleCase.All);
                LoadingText.Commit();
                curIndex++;
            }
            else if (asyncLoad.progress <= 0.75f && curIndex != 3)
            {
                LoadingText.text = Utilities.ToTitleCase(thirdQuarter[selectedStrIdx], Utilities.TitleCase.All);
                LoadingText.Commit();
                curIndex++;
            }
            else if (asyncLoad.progress <= 1.0f && curIndex != 4)
            {
                LoadingText.text = Utilities.ToTitleCase(lastQuarter[selectedStrIdx], Utilities.TitleCase.All);
                LoadingText.Commit();
                curIndex++;
            }

            // Waits one frame so the load can advance and the new text can render.
            yield return null;
        }

        // Lets the fully loaded scene replace the current one.
        asyncLoad.allowSceneActivation = true;
    }
}
