/*
 * Shows the best score and the level or multiplier on the bar, and brightens or dims the whole
 * bar. The text meshes are collected once in Awake and then addressed by index: 0 for the best
 * score and 1 for the level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LevelAndBestScript : MonoBehaviour
{
    private List<tk2dSprite> _spriteList;
    private List<UIElementTextMesh> _textMeshList;

    void Awake()
    {
        // Hierarchy order from GetComponentsInChildren sets these indices, so at least two text
        // meshes are needed, with the best score first.
        _spriteList = GetComponentsInChildren<tk2dSprite>().ToList();
        _textMeshList = GetComponentsInChildren<UIElementTextMesh>().ToList();
    }

    public void InitNewGame()
    {
        _textMeshList[1].SetText(Accessor.UserScript.multiplier.ToString());
    }

    public void RefreshTexts()
    {
        _textMeshList[0].SetText(Accessor.UserScript.highScore.ToString());
        _textMeshList[1].SetText(Accessor.UserScript.multiplier.ToString());
    }

    public void SetLevelTextMesh(int level)
    {
        _textMeshList[1].SetText(level.ToString());
    }

    public void SetBestScoreTextMesh(int bestScore)
    {
        _textMeshList[0].SetText(bestScore.ToString());
    }

    /// <summary>
    /// true means full opacity. false keeps the colour white but sets alpha to 0.4 on every sprite
    /// and every text mesh.
    /// </summary>
    public void SetColor(bool isWhite)
    {
        if (isWhite)
        {
            foreach (tk2dSprite spr in _spriteList)
            {
                spr.color = new Color(1f, 1f, 1f, 1f); // Set to white
            }

            foreach (UIElementTextMesh textMsh in _textMeshList)
            {
                textMsh.SetColors(new Color(1f, 1f, 1f, 1f));
            }
        }
        else
        {
            foreach (tk2dSprite spr in _spriteList)
            {
                spr.color = new Color(1f, 1f, 1f, 0.4f);
            }

            foreach (UIElementTextMesh textMsh in _textMeshList)
            {
                textMsh.SetColors(new Color(1f, 1f, 1f, 0.4f));
            }
        }
    }
}
