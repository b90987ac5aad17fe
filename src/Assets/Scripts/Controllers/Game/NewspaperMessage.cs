/*
 * Drives a newspaper-style tip panel. Init binds the child sprites and text of a supplied clip and
 * registers UpdateMessage as a fixed-frame callback through FrameCreator. After that, ShowMessage
 * and HideMessage only flip a flag, and each tick of UpdateMessage reads it to fade the shadow and
 * the content up or down. UpdatePaperToTip swaps the headline, item icon and main image for one
 * tip and skips the work when that tip is already shown; Reset clears that memory. Destruct
 * unregisters the callback and destroys the clip, so Init must come first and Destruct last.
 */
using System;
using System.Linq;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.SpriteManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class NewspaperMessage
    {
        public enum NewsTipE
        {
            news_agents,
            news_copTrap,
            news_crowd,
            news_drunkGuys,
            news_firingRoom,
            news_horse,
            news_ninjahiding,
            news_poisoned,
            news_security,
            news_strongerCops,
            news_telephoneCalls,
            news_teleporting,
            news_unlockableChars,
            news_wallBouncing,
            news_wire,
            news_sprint,
            news_bomb,
            news_spareClothes,
            news_smokeGrenade,
            news_pizza,
            news_sword,
            news_no
        }

        /// <summary>
        /// news_no stands for "nothing drawn yet", so the first UpdatePaperToTip call with any
        /// other tip passes the same-tip check and redraws.
        /// </summary>
        private NewsTipE _currTip = NewsTipE.news_no;

        /// <summary>
        /// Guards ShowMessage, HideMessage and UpdateMessage against calls before Init or after
        /// Destruct.
        /// </summary>
        private bool _isInit;
        private bool _isShow;
        /// <summary>
        /// The shadow fades toward 0.75 and the content toward 1, stepped once per fixed tick by
        /// UpdateMessage; both start at 0 to match the transparent clip.
        /// </summary>
        private float _alphaShadow;
        private float _alphaContent;

        private GameObject _clip;
        private tk2dTextMesh _titleText;
        private tk2dSprite _iconImage;
        private tk2dSprite _paperBase;
        private tk2dSprite _shadowSprite;
        private tk2dSprite _itemIcon;

        public void Init(GameObject clip)
        {
            _clip = clip;

            // The clip starts fully transparent but active, so the first show fades in from zero
            // rather than popping in.
            _clip.SetAlpha(0);
            _clip.SetActive(true);
            _iconImage = _clip.GetChildByName("PaperBaseImage").GetComponent<tk2dSprite>();
            _paperBase = _clip.GetChildByName("PaperBase").GetComponent<tk2dSprite>();
            _titleText = _clip.GetChildByName("TitleText").GetComponent<tk2dTextMesh>();
            _shadowSprite = _clip.GetChildByName("Shadow").GetComponent<tk2dSprite>();
            _itemIcon = _clip.GetChildByName("ItemIcon").GetComponent<tk2dSprite>();

            // From here on UpdateMessage runs every fixed frame until Destruct removes it, whether
            // or not the panel is shown.
            FrameCreator.AddFixed(UpdateMessage);
            _isInit = true;
        }

        public void ShowMessage()
        {
            if (!_isInit)
                return;

            _isShow = true;
            // Reactivation is needed because the hide fade deactivates the clip once the shadow
            // alpha reaches zero.
            _clip.SetActive(true);
        }

        public void HideMessage()
        {
            if (!_isInit)
                return;

            // Only clears the flag; the fade-out and the deactivation happen gradually in
            // UpdateMessage.
            _isShow = false;
        }

        public void UpdatePaperToTip(NewsTipE tip)
        {
            // Repeated calls with the same tip cost nothing; call Reset first to force a redraw of
            // the current tip.
            if (_currTip == tip)
                return;

            _currTip = tip;

            // This is the default icon, and only the item tips below overwrite it, so a plain tip
            // shown after an item tip falls back to "item-hint".
            _itemIcon.SetSprite("item-hint");

            // news_no matches no case, so the title keeps its previous text, while the icon and
            // image are still updated.
            switch (tip)
            {
                case NewsTipE.news_agents:
                    _titleText.text = Lang.Transl("Killing cops can cause special agents to arrive at the scene").ToUpper();
                    break;
                case NewsTipE.news_strongerCops:
                    _titleText.text = Lang.Transl("Whenever you evade a cop, the next one will come back stronger").ToUpper();
                    break;
                case NewsTipE.news_drunkGuys:
                    _titleText.text = Lang.Transl("You can carry drunk people").ToUpper();
                    break;
                case NewsTipE.news_ninjahiding:
                    _titleText.text = Lang.Transl("You can use certain walls and furniture to hide from sight").ToUpper();
                    break;
                case NewsTipE.news_wallBouncing:
                    _titleText.text = Lang.Transl("Use your surroundings wisely").ToUpper();
                    break;
                case NewsTipE.news_firingRoom:
                    _titleText.text = Lang.Transl("Know when to get out of there quickly!").ToUpper();
                    break;
                case NewsTipE.news_telephoneCalls:
                    _titleText.text = Lang.Transl("Call for special guests").ToUpper();
                    break;
                case NewsTipE.news_poisoned:
                    _titleText.text = Lang.Transl("Stay away from poisoned people").ToUpper();
                    break;
                case NewsTipE.news_teleporting:
                    _titleText.text = Lang.Transl("Try not to overuse hidden shortcuts").ToUpper();
                    break;
                case NewsTipE.news_unlockableChars:
                    _titleText.text = Lang.Transl("Complete achievements to unlock characters").ToUpper();
                    break;
                case NewsTipE.news_crowd:
                    _titleText.text = Lang.Transl("It's best not to scare the crowd at the beginning of a level").ToUpper();
                    break;
                case NewsTipE.news_copTrap:
                    _titleText.text = Lang.Transl("Use traps to fend off cops").ToUpper();
                    break;
                case NewsTipE.news_security:
                    _titleText.text = Lang.Transl("Be smart with the bouncer - hit him with a trap or take him out from the back").ToUpper();
                    break;
                case NewsTipE.news_wire:
                    _titleText.text = Lang.Transl("Take the right position").ToUpper();
                    break;
                case NewsTipE.news_horse:
                    _titleText.text = Lang.Transl("Horses are majestic beasts, so treat them with respect").ToUpper();
                    break;
                case NewsTipE.news_sprint:
                    _titleText.text = Lang.Transl("Use sprint button to escape from crime scene").ToUpper();
                    _itemIcon.SetSprite("item-rb");
                    break;
                case NewsTipE.news_bomb:
                    _titleText.text = Lang.Transl("It takes time before bomb will explode").ToUpper();
                    _itemIcon.SetSprite("item-bomb2");
                    break;
                case NewsTipE.news_spareClothes:
                    _titleText.text = Lang.Transl("Spare clothes help to avoid arrest").ToUpper();
                    _itemIcon.SetSprite("item-clothes");
                    break;
                case NewsTipE.news_smokeGrenade:
                    _titleText.text = Lang.Transl("Smoke grenade makes you invisible").ToUpper();
                    _itemIcon.SetSprite("item-smoke-grenade");
                    break;
                case NewsTipE.news_pizza:
                    _titleText.text = Lang.Transl("Bring pizza to summon peoples").ToUpper();
                    _itemIcon.SetSprite("item-pizza");
                    break;
                case NewsTipE.news_sword:
                    _titleText.text = Lang.Transl("With the sword you can make cleave attacks").ToUpper();
                    _itemIcon.SetSprite("item-sword");
                    break;
            }

            // maxChars is set to the exact length of the upper-cased translated title, so a
            // 27-character title gives maxChars 27 and the mesh can hold the whole string.
            _titleText.maxChars = _titleText.text.Count();

            // The main image is looked up by the enum member's name, for example news_bomb selects
            // sprite "news_bomb", so the sprite names must match the enum names exactly.
            _iconImage.SetSprite(tip.ToString());
        }

        /// <summary>
        /// When shown, the shadow rises by 0.015 per tick until it is at least 0.75, which takes 50
        /// ticks from 0, and the content rises by 0.015 until it is at least 1, which takes 67
        /// ticks. When hidden, they fall by 0.02 and 0.03. Because each check comes before its
        /// step, a value can overshoot its bound by less than one step.
        /// </summary>
        private void UpdateMessage()
        {
            if (!_isInit || _clip == null)
                return;

            if (_isShow)
            {
                if (_alphaShadow < 0.75f)
                {
                    _alphaShadow += 0.015f;
                    _shadowSprite.SetAlpha(_alphaShadow);
                }
                if (_alphaContent < 1f)
                {
                    _alphaContent += 0.015f;
                    _titleText.SetAlpha(_alphaContent);
                    _iconImage.SetAlpha(_alphaContent);
                    _paperBase.SetAlpha(_alphaContent);
                    _itemIcon.SetAlpha(_alphaContent);
                }
            }
            else
            {
                if (_alphaShadow > 0)
                {
                    _alphaShadow -= 0.02f;
                    _shadowSprite.SetAlpha(_alphaShadow);
                }
                else
                {
                    // The clip is deactivated only once the shadow reaches zero. From full alpha
                    // the shadow needs about 38 ticks and the content about 34, so the content is
                    // normally gone by then.
                    _clip.SetActive(false);
                }
                if (_alphaContent > 0)
                {
                    _alphaContent -= 0.03f;
                    _titleText.SetAlpha(_alphaContent);
                    _iconImage.SetAlpha(_alphaContent);
                    _paperBase.SetAlpha(_alphaContent);
                    _itemIcon.SetAlpha(_alphaContent);
                }
            }
        }

        public void Destruct()
        {
            _titleText = null;
            _iconImage = null;

            // Unregistering before the clip is destroyed stops per-tick updates on a dead clip;
            // the cleared _isInit also makes any late call return early.
            FrameCreator.RemoveFixed(UpdateMessage);

            GameObject.Destroy(_clip);
            _clip = null;
            _isInit = false;
        }

        /// <summary>
        /// Only forgets the current tip and leaves visibility unchanged, so the next
        /// UpdatePaperToTip redraws even when it gets the same tip.
        /// </summary>
        public void Reset()
        {
            _currTip = NewsTipE.news_no;
        }
    }
}
