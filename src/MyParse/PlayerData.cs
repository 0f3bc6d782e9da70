/*
 * Declares the server-side Parse object for a player's saved data, under the class name
 * PlayerData. Each property reads and writes a field of the same name through ParseObject's
 * property store, so values travel with the object on fetch and save. Unlike the local PlayerData,
 * this object holds power-up slots, level progress, tower upgrades and high scores as plain
 * strings. It has no fields for the local Parse login name, the password or the own-name flag.
 */
using System;
using Parse;

namespace MyParse
{
    [ParseClassName("PlayerData")]
    public class PlayerData : ParseObject
    {
        /// <summary>
        /// Parse needs a public parameterless constructor to create instances of a registered
        /// subclass when it reads objects from the server.
        /// </summary>
        public PlayerData() {}

        /// <summary>
        /// The attribute, the property name and the string argument all use the same name. A rename
        /// must change all three together to keep pointing at the same server field.
        /// </summary>
        [ParseFieldName("PlayerDataVersion")]
        public ulong PlayerDataVersion
        {
            // ulong here and UInt64 in the local class are the same 64-bit type, so versions
            // compare directly.
            get { return GetProperty<ulong>("PlayerDataVersion"); }
            set { SetProperty<ulong>(value, "PlayerDataVersion"); }
        }

        [ParseFieldName("DisplayPlayerName")]
        public string DisplayPlayerName
        {
            get { return GetProperty<string>("DisplayPlayerName"); }
            set { SetProperty<string>(value, "DisplayPlayerName"); }
        }

        [ParseFieldName("FacebookName")]
        public string FacebookName
        {
            get { return GetProperty<string>("FacebookName"); }
            set { SetProperty<string>(value, "FacebookName"); }
        }

        [ParseFieldName("FacebookId")]
        public string FacebookId
        {
            get { return GetProperty<string>("FacebookId"); }
            set { SetProperty<string>(value, "FacebookId"); }
        }

        /// <summary>
        /// The power-up counts and OGCBalance are ints and the product flags are bools, matching
        /// the local class's field types.
        /// </summary>
        [ParseFieldName("FrenzyPowerUpsCount")]
        public int FrenzyPowerUpsCount
        {
            get { return GetProperty<int>("FrenzyPowerUpsCount"); }
            set { SetProperty<int>(value, "FrenzyPowerUpsCount"); }
        }

        [ParseFieldName("BombPowerUpsCount")]
        public int BombPowerUpsCount
        {
            get { return GetProperty<int>("BombPowerUpsCount"); }
            set { SetProperty<int>(value, "BombPowerUpsCount"); }
        }

        [ParseFieldName("FreezePowerUpsCount")]
        public int FreezePowerUpsCount
        {
            get { return GetProperty<int>("FreezePowerUpsCount"); }
            set { SetProperty<int>(value, "FreezePowerUpsCount"); }
        }

        [ParseFieldName("SpawnWavePowerUpsCount")]
        public int SpawnWavePowerUpsCount
        {
            get { return GetProperty<int>("SpawnWavePowerUpsCount"); }
            set { SetProperty<int>(value, "SpawnWavePowerUpsCount"); }
        }

        [ParseFieldName("SpawnTwoWavesPowerUpsCount")]
        public int SpawnTwoWavesPowerUpsCount
        {
            get { return GetProperty<int>("SpawnTwoWavesPowerUpsCount"); }
            set { SetProperty<int>(value, "SpawnTwoWavesPowerUpsCount"); }
        }

        [ParseFieldName("SpawnThreeWavesPowerUpsCount")]
        public int SpawnThreeWavesPowerUpsCount
        {
            get { return GetProperty<int>("SpawnThreeWavesPowerUpsCount"); }
            set { SetProperty<int>(value, "SpawnThreeWavesPowerUpsCount"); }
        }

        [ParseFieldName("OGCBalance")]
        public int OGCBalance
        {
            get { return GetProperty<int>("OGCBalance"); }
            set { SetProperty<int>(value, "OGCBalance"); }
        }

        [ParseFieldName("ConversionRatioProductOwned")]
        public bool ConversionRatioProductOwned
        {
            get { return GetProperty<bool>("ConversionRatioProductOwned"); }
            set { SetProperty<bool>(value, "ConversionRatioProductOwned"); }
        }

        [ParseFieldName("AdsRemoverProductOwned")]
        public bool AdsRemoverProductOwned
        {
            get { return GetProperty<bool>("AdsRemoverProductOwned"); }
            set { SetProperty<bool>(value, "AdsRemoverProductOwned"); }
        }

        [ParseFieldName("TutorialCompleted")]
        public bool TutorialCompleted
        {
            get { return GetProperty<bool>("TutorialCompleted"); }
            set { SetProperty<bool>(value, "TutorialCompleted"); }
        }

        /// <summary>
        /// Holds a pointer to the owning Parse user rather than an id string.
        /// </summary>
        [ParseFieldName("user")]
        public ParseUser user
        {
            get { return GetProperty<ParseUser>("user"); }
            set { SetProperty<ParseUser>(value, "user"); }
        }

        /// <summary>
        /// These four fields hold as text what the local class keeps as objects or a dictionary, so
        /// syncing needs a conversion in each direction.
        /// </summary>
        [ParseFieldName("PowerUpsConfiguration")]
        public String PowerUpsConfiguration
        {
            get { return GetProperty<String>("PowerUpsConfiguration"); }
            set { SetProperty<String>(value, "PowerUpsConfiguration"); }
        }

        [ParseFieldName("LevelProgress")]
        public String LevelProgress
        {
            get { return GetProperty<String>("LevelProgress"); }
            set { SetProperty<String>(value, "LevelProgress"); }
        }

        [ParseFieldName("TowerUpgrades")]
        public String TowerUpgrades
        {
            get { return GetProperty<String>("TowerUpgrades"); }
            set { SetProperty<String>(value, "TowerUpgrades"); }
        }

        [ParseFieldName("HighScores")]
        public string HighScores
        {
            get { return GetProperty<string>("HighScores"); }
            set { SetProperty<string>(value, "HighScores"); }
        }

        /// <summary>
        /// On the local side this is the sum of per-level best scores, recomputed by
        /// UpdateGlobalScore.
        /// </summary>
        [ParseFieldName("GlobalScore")]
        public int GlobalScore
        {
            get { return GetProperty<int>("GlobalScore"); }
            set { SetProperty<int>(value, "GlobalScore"); }
        }
    }
}
