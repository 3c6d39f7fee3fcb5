/*
 * Cleans the player name typed into an InputField and saves it. Start limits typing to
 * alphanumeric characters and routes end-of-edit to CheckPlayerName, which filters the text,
 * writes it back to the field and stores it in PlayerPrefs.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
    // プレイヤーの名前のチェック用スクリプト
    [RequireComponent(typeof(InputField))]
    public class PlayerNameChecker : MonoBehaviour
    {
        private InputField mInputField;
        
        private void Start()
        {
            mInputField = GetComponent<InputField>();
            InputField.SubmitEvent inputEvent = new InputField.SubmitEvent();
            inputEvent.AddListener(CheckPlayerName);
            // Assigning a new event replaces the onEndEdit listeners set in the editor.
            mInputField.onEndEdit = inputEvent;
            mInputField.characterValidation = InputField.CharacterValidation.Alphanumeric;
        }

        public void CheckPlayerName(string enteredName)
        {
            // 半角英数のみにする
            string checkedName = Regex.Replace(enteredName, @"[^a-zA-Z0-9 ]", string.Empty);
            // 名前が空の場合は、デフォルト名をつける
            if (checkedName == string.Empty)
            {
                // Used only when nothing is left after filtering; a name made only of spaces is
                // kept.
                checkedName = RankingManager.instance.PlayerDefaultName;
            }
            // 名前の設定を反映
            mInputField.text = checkedName;
            // 名前変更をPlayerPrefsに保存
            PlayerPrefs.SetString(PrefKeys.PlayerName, checkedName);
        }
    }

}
