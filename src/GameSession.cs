/*
 * Holds one round: the loaded level and a PictureAnswer for each answer transform, paired with
 * that transform's starting anchored position.
 */
using System;
using UnityEngine;

/// <summary>
/// 一局游戏数据
/// </summary>
public class GameSession
{
    public GameLevel RawLevel { get; private set; }
    public PictureAnswer[] Answers { get; private set; }
    public bool IsMirroMode { get; set; }

    public GameSession(GameLevel level)
    {
        RawLevel = level;
        Answers = Array.ConvertAll(level.PicturePrefab.answerTransforms, x => new PictureAnswer(x, x.anchoredPosition));
    }
}
