/*
 * Drives the in-game score panel made of tk2d sprites and text meshes found by child name under
 * this object. Init looks up five score digit sprites, the optional knife background, the optional
 * points and kills text groups and the optional kill counter, and UpdateScore does nothing until
 * Init has run. The text meshes, counter sprites and NPC counts are static, so the static setters
 * work from anywhere, act on whatever the last Init found, and silently do nothing before any
 * Init. Every shown value is written to a text mesh and its shadow copy.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;
using Assets.Scripts.Npc;
using Assets.Scripts.Utilites.Addons;

namespace Assets.Scripts.Controllers.Game
{
    public class ScoreGui : MonoBehaviour
    {
        /// <summary>
        /// Score digit sprites, filled right-aligned by UpdateScore from index 4 downward.
        /// </summary>
        private tk2dBaseSprite[] digits;
        private tk2dSprite _knifeBg;
        private int _digitCount = 5;
        /// <summary>
        /// Highest count passed to SetNpcStartCount since the last ResetCounter.
        /// </summary>
        private static int _npcStartCount;
        private static int _totalNpcCount;
        private bool _isinit;
        private bool _fadeKnifeRed;
        private bool _fadeKnifeGoBack;
        private List<TimerCustom> _timerList = new List<TimerCustom>();


        /** NEWGUI **/
        private static tk2dTextMesh scoreTitleText;
        private static tk2dTextMesh scoreTitleShadow;
        private static tk2dTextMesh scoreText;
        private static tk2dTextMesh scoreShadow;
        
        private static tk2dTextMesh killsTitleText;
        private static tk2dTextMesh killsTitleShadow;
        private static tk2dTextMesh killsText;
        private static tk2dTextMesh killsShadow;
        private static tk2dTextMesh maxText;
        private static tk2dTextMesh maxShadow;

        public ScoreGui()
            : base()
        {

        }

        /// <summary>
        /// Counter sprites shared by all instances: indices 0 and 1 show the kill count, 3 and 4
        /// the total.
        /// </summary>
        private static tk2dBaseSprite[] countDigits = null;

        /// <summary>
        /// bg is optional, but digit0 to digit4 are dereferenced without a check and must exist. If
        /// PointsContainer exists, KillsContainer and every named Title, Score, text and shadow
        /// child must exist too, since those lookups are also unchecked.
        /// </summary>
        public void Init()
        {
            digits = new tk2dBaseSprite[_digitCount];
            var bg = GOManager.GetChildByName(gameObject, "bg");
            if (bg != null)
            {
                _knifeBg = bg.GetComponent<tk2dSprite>();
            }
            for (var i = 0; i < _digitCount; i++)
            {
                digits[i] = GOManager.GetChildByName(gameObject, "digit" + i).GetComponent<tk2dBaseSprite>();
            }

            var pointsContainer = GOManager.GetChildByName(gameObject, "PointsContainer");
            if (pointsContainer != null)
            {
                var pointsTitle = GOManager.GetChildByName(pointsContainer, "Title");
                scoreTitleText = GOManager.GetChildByName(pointsTitle, "TitleText").GetComponent<tk2dTextMesh>();
                scoreTitleShadow = GOManager.GetChildByName(pointsTitle, "TitleShadow").GetComponent<tk2dTextMesh>();
                var upperCasePoints = Core.Localization.Lang.Transl("points").ToUpper();
                scoreTitleText.text = upperCasePoints;
                scoreTitleText.Commit();
                scoreTitleShadow.text = upperCasePoints;
                scoreTitleShadow.Commit();

                var pointsScore = GOManager.GetChildByName(pointsContainer, "Score");
                scoreText = GOManager.GetChildByName(pointsScore, "ScoreText").GetComponent<tk2dTextMesh>();
                scoreShadow = GOManager.GetChildByName(pointsScore, "ScoreShadow").GetComponent<tk2dTextMesh>();

                var killContainer = GOManager.GetChildByName(gameObject, "KillsContainer");
                var killsTitle = GOManager.GetChildByName(killContainer, "Title");
                killsTitleText = GOManager.GetChildByName(killsTitle, "TitleText").GetComponent<tk2dTextMesh>();
                killsTitleShadow = GOManager.GetChildByName(killsTitle, "TitleShadow").GetComponent<tk2dTextMesh>();
                var upperCaseKills = Core.Localization.Lang.Transl("kills").ToUpper();
                killsTitleText.text = upperCaseKills;
                killsTitleText.Commit();
                killsTitleShadow.text = upperCaseKills;
                killsTitleShadow.Commit();

                var killsScore = GOManager.GetChildByName(killContainer, "Score");
                killsText = GOManager.GetChildByName(killsScore, "ScoreText").GetComponent<tk2dTextMesh>();
                killsShadow = GOManager.GetChildByName(killsScore, "ScoreShadow").GetComponent<tk2dTextMesh>();
                maxText = GOManager.GetChildByName(killsScore, "MaxText").GetComponent<tk2dTextMesh>();
                maxShadow = GOManager.GetChildByName(killsScore, "MaxShadow").GetComponent<tk2dTextMesh>();
            }
            // _isinit is set last, so UpdateScore stays inactive until every lookup above has
            // succeeded.
            InitCounter();
            _isinit = true;
        }

        /// <summary>
        /// Without a count child, countDigits keeps whatever value it already held. Otherwise all
        /// five counter sprites are fetched and the kills text gets its default "00".
        /// </summary>
        private void InitCounter()
        {
            var countContainer = GOManager.GetChildByName(gameObject, "count");
            if (countContainer == null)
            {
                return;
            }
            countDigits = new tk2dBaseSprite[5];

            countDigits[0] = GOManager.GetChildByName(countContainer, "digit0").GetComponent<tk2dBaseSprite>();
            countDigits[1] = GOManager.GetChildByName(countContainer, "digit1").GetComponent<tk2dBaseSprite>();
            countDigits[2] = GOManager.GetChildByName(countContainer, "digit2").GetComponent<tk2dBaseSprite>();
            countDigits[3] = GOManager.GetChildByName(countContainer, "digit3").GetComponent<tk2dBaseSprite>();
            countDigits[4] = GOManager.GetChildByName(countContainer, "digit4").GetComponent<tk2dBaseSprite>();
             
            

            SetKills();
        }

        /// <summary>
        /// Zeros the shared counts without redrawing; the next SetNpcStartCount or
        /// IncreaseTotalNpcCountAndUpdateGui redraws the total.
        /// </summary>
        public static void ResetCounter()
        {
            _npcStartCount = 0;
            _totalNpcCount = 0;
        }

        /// <summary>
        /// Only raises the stored count, so 10 followed by 8 keeps 10. A rise redraws just the
        /// total side, because a kill count of 0 is skipped.
        /// </summary>
        public static void SetNpcStartCount(int count)
        {
            if (_npcStartCount < count)
            {
                _npcStartCount = count;
                SetNpcCount(0, _npcStartCount);
            }
        }

        public void UpdateNpcCount()
        {
        }

        /// <summary>
        /// A zero or negative argument leaves its half of the display untouched. The sprite id is
        /// the digit's character code, so '7' selects 55. Example: SetNpcCount(7, 12) sets
        /// countDigits[1] to 55 and the kills text to "07", then countDigits[3] and [4] to 49 and
        /// 50 and the max text to "12". Numbers of three or more digits match no case, so only the
        /// texts change.
        /// </summary>
        public static void SetNpcCount(int count, int all = 0)
        {
            if (count > 0)
            {
                var str = count.ToString();
                if (countDigits != null)
                {
                    switch (str.Length)
                    {
                        case 1:
                            countDigits[1].SetSprite((int)str[0]);
                            break;
                        case 2:
                            countDigits[0].SetSprite((int)str[0]);
                            countDigits[1].SetSprite((int)str[1]);
                            break;
                    }
                }
                SetKills(str);
            }
            if (all > 0)
            {
                var str = all.ToString();
                if (countDigits != null)
                {
                    switch (all.ToString().Length)
                    {
                        case 1:
                            countDigits[4].SetSprite((int)str[0]);
                            break;
                        case 2:
                            countDigits[3].SetSprite((int)str[0]);
                            if (str.Length >= 2)
                            {
                                countDigits[4].SetSprite((int)str[1]);
                            }
                            break;
                    }
                }
                SetMax(all.ToString());
            }
        }

        public void ResetKnife()
        {
            // Needs the bg child found by Init; puts it back at a fixed local position.
            _knifeBg.transform.localPosition = new Vector3(-9f, 1f, 0.01f);
        }

        /// <summary>
        /// Adds to the shared total and redraws it; a total of zero or less is not drawn.
        /// </summary>
        public static void IncreaseTotalNpcCountAndUpdateGui(int value)
        {
            _totalNpcCount += value;
            SetNpcCount(0, _totalNpcCount);
        }

        /// <summary>
        /// Two-phase flash of the knife background in HSB brightness. While _fadeKnifeRed is set,
        /// brightness rises by 0.05 per fixed step until it passes 0.55, where it is clamped and
        /// the fade-back phase begins. Fade-back lowers it by 0.02 per step, about 28 steps from
        /// 0.55, and at zero the colour is set to a fixed near-black.
        /// </summary>
        private void FixedUpdate()
        {
            if (_knifeBg != null && _fadeKnifeRed)
            {
                var hsbColor = HSBColor.FromColor(_knifeBg.color);
                hsbColor.b = hsbColor.b + 0.05f;
                if (hsbColor.b > 0.55f)
                {
                    hsbColor.b = 0.55f;
                    _fadeKnifeRed = false;
                    _fadeKnifeGoBack = true;
                }
                _knifeBg.color = HSBColor.ToColor(hsbColor);
            }
            if (_knifeBg != null && !_fadeKnifeRed && _fadeKnifeGoBack)
            {
                var hsbColor = HSBColor.FromColor(_knifeBg.color);
                hsbColor.b = hsbColor.b - 0.02f;
                if (hsbColor.b <= 0f)
                {
                    hsbColor.b = 0f;
                    _knifeBg.color = new Color32(3, 0, 0, 226);
                }
                else
                {
                    _knifeBg.color = HSBColor.ToColor(hsbColor);
                }
            }
        }

        /// <summary>
        /// Reads score and kill count from GameController. Example: score 123 sets digits[4], [3]
        /// and [2] to the codes of '3', '2' and '1', leaves digits[0] and [1] as they were, and the
        /// text shows "0123".
        /// </summary>
        public void UpdateScore()
        {
            if (!_isinit)
            {
                return;
            }
            var str = GameController.Instance.GetScore().ToString();
            SetNpcCount(GameController.Instance.GetKilled());

            var digitIndex = 4;
            for (var i = str.Length - 1; i >= 0; i--)
            {
                digits[digitIndex].SetSprite((int)str[i]);
                digitIndex--;
            }
            SetScore(str);
        }

        /// <summary>
        /// Pads to at least four characters: 7 becomes "0007", 45 becomes "0045", 1234 stays as is.
        /// Returns early while scoreText is null, that is before any Init found PointsContainer.
        /// </summary>
        private static void SetScore(string count = "0000")
        {
            if (scoreText == null)
            {
                return;
            }
            var result = count;
            if (count.Length < 2)
            {
                result = "000" + count;
            }
            else if (count.Length < 3)
            {
                result = "00" + count;
            }
            else if (count.Length < 4)
            {
                result = "0" + count;
            }
            scoreText.text = result;
            scoreText.Commit();
            scoreShadow.text = result;
            scoreShadow.Commit();
        }
        /// <summary>
        /// Pads to two characters, so 5 becomes "05".
        /// </summary>
        private static void SetKills(string count = "00")
        {
            if (killsText == null)
            {
                return;
            }
            var result = count;
            if (count.Length < 2)
            {
                result = "0" + count;
            }
            killsText.text = result;
            killsText.Commit();
            killsShadow.text = result;
            killsShadow.Commit();
        }

        /// <summary>
        /// Same two-character padding for the total, so 9 becomes "09".
        /// </summary>
        private static void SetMax(string count = "00")
        {
            if (maxText == null)
            {
                return;
            }
            var result = count;
            if (count.Length < 2)
            {
                result = "0" + count;
            }
            maxText.text = result;
            maxText.Commit();
            maxShadow.text = result;
            maxShadow.Commit();
        }
    }
}
