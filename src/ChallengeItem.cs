/*
 * Serializable plain data that pairs a UISprite icon with an integer reward.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ChallengeItem
{
    public UISprite icon;
    public int reward;
}
