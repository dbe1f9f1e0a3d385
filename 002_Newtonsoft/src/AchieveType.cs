/*
 * Enumerations for achievements: the reward currency, the achievement kinds, and three value modes
 * named accumulative, cover and max.
 */
using DustinHorne.Json;
using UnityEngine;
using UnityUtilities;

public enum AchieveRewardType
{
  Diamond,
  Coin,
}

public enum AchieveType
{
  Playeveryday,
  Talent,
  PoolStar,
  Holmes,
  RaceAgainstTime,
  MasterOfBillards,
  CueCollector,
  DressUpTalent,
  TableLovers,
  Tycoon,
  Shopaholic,
  Prodigal,
  GameMaster,
  GodOfGambiers,
  LoveMovie,
}

public enum AchieveValueType
{
  accumulative,
  cover,
  max,
}
