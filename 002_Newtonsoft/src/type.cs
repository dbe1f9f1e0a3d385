/*
 * Game-wide enumerations: play modes, tutorial steps, probability kinds, bonus tiers,
 * splash-screen states, currencies and store tabs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public enum GameMode
{
  two_person_practice,
  one_person_practice,
  level_9Ball,
  level,
  teach,
  VS,
}

public enum Teach
{
  Start,
  WaitAim,
  WaitShot,
  Start2,
  WaitClickBall,
  WaitTrim,
  WaitShot2,
  End,
}

/// <summary>
/// The values are pinned explicitly to 0, 1 and 2.
/// </summary>
public enum ProbType
{
  natural = 0,
  fixation = 1,
  enhance = 2,
}

public enum Bonus
{
  B_888,
  B_88,
  B_8,
  B_666,
  B_555,
  B_444,
  B_333,
  /// <summary>
  /// NULL comes after the seven named tiers and takes the value 7.
  /// </summary>
  NULL,
}

public enum SplashState
{
  WaitForInit,
  Config,
  AssetBundle,
  IP,
  IPFail,
  Guest,
  GuestSucc,
  GuestFail,
  FBInit,
  RefreshToken,
  Logout,
  BelveLioLogin,
  BelveLioLoginFail,
  DownloadDataFail,
  DownloadData,
  Binding,
  LoadingData,
  RecoveringData,
  ChoosingData,
}

public enum PropertyType
{
  Gold,
  Diamond,
}

public enum StoreTab
{
  Cue,
  Cloth,
  Cushion,
}
