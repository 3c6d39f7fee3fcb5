/*
 * Backs the options panel: the player name field and on/off buttons for BGM and sound effects.
 * InitializeOption reads the saved values from PlayerPrefs and sets each button's sprite and size
 * to match. The switch methods flip the in-memory status, swap the sprite, mute or unmute the
 * sound group and save the new value right away. The name is saved only when SaveOption is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
    public class OptionSettings : MonoBehaviour
    {
        [SerializeField]
        [Header("名前入力フィールド")]
        private InputField mPlayerName = null;

        [SerializeField]
        [Header("BGMボタン")]
        private Image mBGMButton = null;

        [SerializeField]
        [Header("BGMがOnのときのスプライト")]
        private Sprite mSpriteBGMOn = null;

        [SerializeField]
        [Header("BGMがOffのときのスプライト")]
        private Sprite mSpriteBGMOff = null;

        /// <summary>
        /// Holds PrefKeys.IntTrue or IntFalse so it can be written to PlayerPrefs as-is; it is
        /// valid only after InitializeOption has run.
        /// </summary>
        private int mBGMStatus = PrefKeys.IntFalse;

        [SerializeField]
        [Header("SEボタン")]
        private Image mSEButton = null;

        [SerializeField]
        [Header("SEがOnのときのスプライト")]
        private Sprite mSpriteSEOn = null;

        [SerializeField]
        [Header("SEがOffのときのスプライト")]
        private Sprite mSpriteSEOff = null;

        private int mSEStatus = PrefKeys.IntFalse;

        public void InitializeOption()
        {
            DebugLogManager.I.AddNotice("Option Initialized");
            // Falls back to the ranking manager's default name when no name has been saved.
            mPlayerName.text = PlayerPrefs.GetString(PrefKeys.PlayerName, RankingManager.instance.PlayerDefaultName);
            
            // With no saved value BGM counts as on. This method only sets the button; it does not
            // mute or unmute the sound group.
            mBGMStatus = PlayerPrefs.GetInt(PrefKeys.BGMSwitch, PrefKeys.IntTrue);
            if (mBGMStatus == PrefKeys.IntTrue)
            {
                mBGMButton.sprite = mSpriteBGMOn;
                // The button is sized from the sprite's bounds, so swapping sprites also resizes
                // it.
                mBGMButton.rectTransform.sizeDelta = mSpriteBGMOn.bounds.size;
            }
            else
            {
                mBGMButton.sprite = mSpriteBGMOff;
                mBGMButton.rectTransform.sizeDelta = mSpriteBGMOff.bounds.size;
            }

            mSEStatus = PlayerPrefs.GetInt(PrefKeys.SESwitch, PrefKeys.IntTrue);
            if (mSEStatus == PrefKeys.IntTrue)
            {
                mSEButton.sprite = mSpriteSEOn;
                mSEButton.rectTransform.sizeDelta = mSpriteSEOn.bounds.size;
            }
            else
            {
                mSEButton.sprite = mSpriteSEOff;
                mSEButton.rectTransform.sizeDelta = mSpriteSEOff.bounds.size;
            }

        }

        public void SaveOption()
        {
            // An empty field is not saved, so the previously saved name stays.
            if (mPlayerName.text != string.Empty)
            {
                PlayerPrefs.SetString(PrefKeys.PlayerName, mPlayerName.text);
            }
        }

        public void SwitchBGM()
        {
            // The click sound plays before the check, so it is heard whichever way BGM is
            // switched.
            Sound.Play(SEList.InGameNodeSelect);
            
            if (mBGMStatus == PrefKeys.IntTrue)
            {
                mBGMStatus = PrefKeys.IntFalse;
                mBGMButton.sprite = mSpriteBGMOff;
                mBGMButton.rectTransform.sizeDelta = mSpriteBGMOff.bounds.size;
                Sound.Controller.GetSoundGroup("BGM").Mute = true;
            }
            else
            {
                mBGMStatus = PrefKeys.IntTrue;
                mBGMButton.sprite = mSpriteBGMOn;
                mBGMButton.rectTransform.sizeDelta = mSpriteBGMOn.bounds.size;
                Sound.Controller.GetSoundGroup("BGM").Mute = false;
            }
            // Written at once, so the setting is saved without calling SaveOption.
            PlayerPrefs.SetInt(PrefKeys.BGMSwitch, mBGMStatus);
        }

        public void SwitchSE()
        {
            // No click sound is played when muting, since it would be cut off by the mute below.
            if (mSEStatus == PrefKeys.IntTrue)
            {
                mSEStatus = PrefKeys.IntFalse;
                mSEButton.sprite = mSpriteSEOff;
                mSEButton.rectTransform.sizeDelta = mSpriteSEOff.bounds.size;
                Sound.Controller.GetSoundGroup("SE").Mute = true;
            }
            else
            {
                mSEStatus = PrefKeys.IntTrue;
                mSEButton.sprite = mSpriteSEOn;
                mSEButton.rectTransform.sizeDelta = mSpriteSEOn.bounds.size;
                Sound.Controller.GetSoundGroup("SE").Mute = false;
                // The click plays only after unmuting, so it is heard only when sound effects are
                // turned back on.
                Sound.Play(SEList.InGameNodeSelect);
            }
            PlayerPrefs.SetInt(PrefKeys.SESwitch, mSEStatus);
        }
    }
}
