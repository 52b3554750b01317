/*
 * Loads the "CharacterInfo" text resource as XML, turns each character element into an
 * EnemyXMLAttributes record in the static enemyList, and counts walking enemies per family. Every
 * other method is a lookup over that list, so InitEnemiesFromXML must run first; before that,
 * enemyList is null. Single lookups use First, which throws InvalidOperationException when no
 * record matches, and returns the earliest match in document order when several do. A second Init
 * call rebuilds enemyList, but TotalEnemyInFamily is never reset, so its counts add to the earlier
 * ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System;
using System.Linq;
using System.Globalization;

public static class EnemyXMLParser
{
    public static List<EnemyXMLAttributes> enemyList;
    /// <summary>
    /// Only these three families have keys. The increment in InitEnemiesFromXML reads the key
    /// first, so a walking enemy whose family is any other value throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<EnemyFamilyEnum, int> TotalEnemyInFamily = new Dictionary<EnemyFamilyEnum, int>()
    {
        {EnemyFamilyEnum.Crawler, 0},
        {EnemyFamilyEnum.Masked, 0},
        {EnemyFamilyEnum.Winged, 0}
    };

    public static void InitEnemiesFromXML()
    {
        enemyList = new List<EnemyXMLAttributes>();
        // If the resource is missing, the "as" cast yields null and the ToString call below throws
        // NullReferenceException.
        TextAsset textAsset = Resources.Load("CharacterInfo") as TextAsset;
        XDocument xdoc = XDocument.Parse(textAsset.ToString());

        // Descendants finds character elements at any depth, in document order, and that order
        // becomes the order of enemyList.
        foreach (XElement character in xdoc.Descendants("character"))
        {
            EnemyXMLAttributes attributes = new EnemyXMLAttributes();

            // Attribute returns null for a missing attribute, so reading Value makes every
            // attribute read in this loop required for the branch that reads it.
            attributes.enemyType = TypeIdentifier.GetEnemyType(character.Attribute("type").Value);
            attributes.enemyName = TypeIdentifier.IdentifyEnemyName(character.Attribute("name").Value);

            // Walking enemies get gestures, quotes, animation data and symmetry. Obstacles get
            // only an obstacle name and a family. None entries are dropped. Any other type skips
            // all three branches and keeps the field defaults.
            if (attributes.enemyType == EnemyTypeEnum.WalkingEnemy)
            {
                // Every walking enemy carries ObstacleType.None, so an obstacle lookup for None
                // returns the first walking enemy instead.
                attributes.obstacleName = ObstacleType.None;
                // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                // FormatException for anything else.
                attributes.isSymmetric = Convert.ToBoolean(character.Attribute("isSymmetric").Value);
                attributes.enemySign = GetGestureTypes(character);
                attributes.deathQuoteList = GetDeathQuoteIds(character);
                attributes.animationCoefList = GetAnimationCoefList(character);
                attributes.animationTimeList = GetAnimationTimeList(character);
                attributes.enemyFamily = TypeIdentifier.IdentifyEnemyFamily(character.Attribute("family").Value);
                // Obstacles are not counted, so these totals cover walking enemies only.
                TotalEnemyInFamily[attributes.enemyFamily] += 1;
            }
            else if (attributes.enemyType == EnemyTypeEnum.Obstacle)
            {
                attributes.obstacleName = TypeIdentifier.IdentifyObstacleName(character.Attribute("name").Value);
                attributes.enemyFamily = TypeIdentifier.IdentifyEnemyFamily(character.Attribute("family").Value);
            }
            else if (attributes.enemyType == EnemyTypeEnum.None)
            {
                // Skips the shared attributes and the Add below, so these entries never reach
                // enemyList.
                continue;
            }
            attributes.stringName = character.Attribute("name").Value;
            attributes.displayName = character.Attribute("display").Value;
            // For example, unlocklevel "5" gives killCount 5.
            attributes.killCount = Convert.ToInt32(character.Attribute("unlocklevel").Value);
            // The invariant culture makes "1.5" parse as one and a half whatever the device
            // locale.
            attributes.maxScale = (float)Convert.ToDouble(character.Attribute("MaxScale").Value, CultureInfo.InvariantCulture);
            attributes.minScale = (float)Convert.ToDouble(character.Attribute("MinScale").Value, CultureInfo.InvariantCulture);
            enemyList.Add(attributes);
        }
    }

    static GestureTypeEnum GetGestureTypes(XElement element)
    {
        string signs = element.Attribute("SignList").Value;
        // The whole attribute string goes to TypeIdentifier as one value and yields a single
        // gesture type.
        return TypeIdentifier.IdendifyGestureType(signs);
    }

    static List<int> GetDeathQuoteIds(XElement element)
    {
        List<int> list = new List<int>();
        string deathQuotes = element.Attribute("DeathQuote").Value;
        // For example, "3,7,12" gives [3, 7, 12]. An empty attribute, or a trailing comma, leaves
        // an empty piece, and Convert.ToInt16 throws FormatException on it. Values outside
        // -32768..32767 throw OverflowException.
        string[] quotes = deathQuotes.Split(',');
        foreach (string quote in quotes)
        {
            list.Add(Convert.ToInt16(quote));
        }
        return list;
    }

    static List<float> GetAnimationCoefList(XElement element)
    {
        List<float> list = new List<float>();
        string animCoefs = element.Attribute("animationCoef").Value;
        if (animCoefs != string.Empty)
        {
            string[] animationCoefs = animCoefs.Split(',');
            foreach (string animCoef in animationCoefs)
            {
                list.Add((float)Convert.ToDouble(animCoef, CultureInfo.InvariantCulture));
            }
        }
        return list;
    }

    static List<float> GetAnimationTimeList(XElement element)
    {
        List<float> list = new List<float>();
        string animTimes = element.Attribute("animationTime").Value;
        string[] animationTimes = animTimes.Split(',');
        // The split runs before the check, but the result is the same: an empty attribute gives an
        // empty list.
        if (animTimes != string.Empty)
        {
            foreach (string animTime in animationTimes)
            {
                list.Add((float)Convert.ToDouble(animTime, CultureInfo.InvariantCulture));
            }
        }
        return list;
    }

    /// <summary>
    /// Matches the raw name attribute exactly and case-sensitively. The overload below matches the
    /// parsed enum instead.
    /// </summary>
    public static string GetEnemyDisplayName(string enemyName)
    {
        return enemyList.First(val => val.stringName == enemyName).displayName;
    }

    public static string GetEnemyDisplayName(EnemyNameEnum enemyName)
    {
        return enemyList.First(val => val.enemyName == enemyName).displayName;
    }

    /// <summary>
    /// isObstacle chooses whether the name is converted to an enemy name or an obstacle name before
    /// the search.
    /// </summary>
    public static EnemyFamilyEnum ReadFamilyFromXML(string enemyName, bool isObstacle = false)
    {
        if (!isObstacle)
        {
            EnemyNameEnum enemyNameEnum = TypeIdentifier.IdentifyEnemyName(enemyName);
            return enemyList.First(val => val.enemyName == enemyNameEnum).enemyFamily;
        }
        else
        {
            ObstacleType obstacleTypeEnum = TypeIdentifier.IdentifyObstacleName(enemyName);
            return enemyList.First(val => val.obstacleName == obstacleTypeEnum).enemyFamily;
        }
    }

    public static EnemyFamilyEnum ReadFamilyFromXML(EnemyNameEnum enemyName)
    {
        return enemyList.First(val => val.enemyName == enemyName).enemyFamily;        
    }

    public static EnemyFamilyEnum ReadFamilyFromXML(ObstacleType obstacleType)
    {
        return enemyList.First(val => val.obstacleName == obstacleType).enemyFamily;        
    }

    public static EnemyTypeEnum ReadTypeFromXML(string enemyName)
    {
        return enemyList.First(val => val.enemyName == TypeIdentifier.IdentifyEnemyName(enemyName)).enemyType;
    }

    public static void ReadAnimationScaleFromXML(string enemyName, out float maxScale, out float minScale)
    {
        EnemyXMLAttributes attributes = enemyList.First(val => val.enemyName == TypeIdentifier.IdentifyEnemyName(enemyName));
        maxScale = attributes.maxScale;
        minScale = attributes.minScale; 
    }

    public static GestureTypeEnum ReadSignListFromXML(string enemyName)
    {
        return enemyList.First(val => val.enemyName == TypeIdentifier.IdentifyEnemyName(enemyName)).enemySign;
    }

    /// <summary>
    /// Any type other than the two handled gives -1 without searching the list.
    /// </summary>
    public static int ReadUnlockKillCountFromXML(string enemyName,EnemyTypeEnum type)
    {
        if (type == EnemyTypeEnum.WalkingEnemy)
        {
            return enemyList.First(val => val.enemyName == TypeIdentifier.IdentifyEnemyName(enemyName)).killCount;
        }
        else if(type == EnemyTypeEnum.Obstacle)
        {
            return enemyList.First(val => val.obstacleName == TypeIdentifier.IdentifyObstacleName(enemyName)).killCount;
        }
        return -1;
    }

    public static bool ReadIsSymmetricFromXML(EnemyNameEnum enemyName)
    {
        return enemyList.First(val => val.enemyName == enemyName).isSymmetric;
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that edits it changes the cached data for later
    /// lookups.
    /// </summary>
    public static List<int> ReadDeathQuoteIdsFromXML(string enemyName)
    {
        return enemyList.First(val => val.enemyName == TypeIdentifier.IdentifyEnemyName(enemyName)).deathQuoteList;
    }

    public static List<float> ReadAnimationCoefFromXML(EnemyNameEnum enemyName)
    {
        return enemyList.First(val => val.enemyName == enemyName).animationCoefList;
    }

    public static List<float> ReadAnimationTimeFromXML(EnemyNameEnum enemyName)
    {
        return enemyList.First(val => val.enemyName == enemyName).animationTimeList;
    }

    /// <summary>
    /// Family and map are compared by integer value, so the two enums must share numbering. With
    /// killCount 10, walking enemies of that family with unlocklevel 0 through 10 are returned.
    /// </summary>
    public static List<EnemyNameEnum> GetUnlockedEnemyNameList(int killCount, MapEnum mapEnum)
    {
        List<EnemyNameEnum> list = new List<EnemyNameEnum>();
        foreach (EnemyXMLAttributes item in enemyList)
        {
            if ((int)item.enemyFamily == (int)mapEnum && item.killCount <= killCount && item.enemyType == EnemyTypeEnum.WalkingEnemy)
            {
                list.Add(item.enemyName);
            }
        }

        return list;
    }

    /// <summary>
    /// Exact match, so only walking enemies whose unlock level equals levelNumber are returned,
    /// across all families.
    /// </summary>
    public static List<EnemyNameEnum> GetEnemyNameListInLevel(int levelNumber)
    {
        List<EnemyNameEnum> list = new List<EnemyNameEnum>();
        foreach (EnemyXMLAttributes item in enemyList)
        {
            if (item.killCount == levelNumber && item.enemyType == EnemyTypeEnum.WalkingEnemy)
            {
                list.Add(item.enemyName);
            }
        }

        return list;
    }

    /// <summary>
    /// Same filter as GetUnlockedEnemyNameList, applied to obstacle entries and returning their
    /// obstacle names.
    /// </summary>
    public static List<ObstacleType> GetUnlockedObstacleNameList(int killCount, MapEnum mapEnum)
    {
        List<ObstacleType> list = new List<ObstacleType>();
        foreach (EnemyXMLAttributes item in enemyList)
        {
            if ((int)item.enemyFamily == (int)mapEnum && item.killCount <= killCount && item.enemyType == EnemyTypeEnum.Obstacle)
            {
                list.Add(item.obstacleName);
            }
        }

        return list;
    }

    public static List<ObstacleType> GetObstacleNameListInLevel(int levelNumber)
    {
        List<ObstacleType> list = new List<ObstacleType>();
        foreach (EnemyXMLAttributes item in enemyList)
        {
            if (item.killCount == levelNumber && item.enemyType == EnemyTypeEnum.Obstacle)
            {
                list.Add(item.obstacleName);
            }
        }

        return list;
    }

    /// <summary>
    /// Gives the enum's underlying integer rather than the enum value.
    /// </summary>
    public static int GetEnemyType(EnemyNameEnum enemyName)
    {
        EnemyXMLAttributes attributes = enemyList.First(val => val.enemyName == enemyName);
        return (int)attributes.enemyType;
    }
}
