/*
 * Runs a two-page book in which Page01 and Page02 take turns as the current page. NextPage starts
 * the turn animation on the current page and then swaps which page is current. Update then waits
 * mPosCompTime seconds before moving the new current page to z -1 and the other page to z -0.999.
 * The texture and color setters act on whichever page is current, or on the other one.
 */
using UnityEngine;

namespace cynotor
{
    public class BookControl : MonoBehaviour
    {

        // Texture for different Magic
        public Texture[] MagicTexture = new Texture[(int)eMagic.ENUM_MAX];


        public PageControl Page01, Page02; 	/* 2つのページを用意する */


        // Position comperation 
        const float CurrentPagePos = -1;
        /// <summary>
        /// The two z values differ by 0.001, which gives the current page and the waiting page
        /// distinct depths; Update swaps them after each turn.
        /// </summary>
        const float NextPagePos = -0.999f;
        const int   PosCompFrame = 30;
        /// <summary>
        /// Update waits this many seconds after a turn before swapping depths. mPosCompCurrentTime
        /// counts toward it, and NextPage resets it to 0.
        /// </summary>
        const float mPosCompTime = 1f;
        float mPosCompCurrentTime = 3;

        /// <summary>
        /// The Set...Current methods write to this page. It starts as Page01 and alternates on each
        /// accepted NextPage.
        /// </summary>
        PageControl   CurrentPage;
        /// <summary>
        /// The first accepted NextPage sets this flag and nothing here clears it, so from then on
        /// Update reapplies the depth order every mPosCompTime seconds.
        /// </summary>
        bool        isTurnPage;


        void Start()
        {

            // Exception
            if (Page01 == null || Page02 == null)
            {
                Debug.LogError("[BookControl] PageControl Object not found");
            }
            else
            {

                // Initialize
                CurrentPage = Page01;
                // Page01 keeps its scene z until the first depth swap; only the waiting page is
                // moved to NextPagePos here.
                Page02.SetTransformZ(NextPagePos);

            }


            // Exception
            for (int i = 0; i < MagicTexture.Length; i++)
            {
                // The setters below look up textures by (int)eMagic, so each empty slot is
                // reported once at startup.
                if (MagicTexture[i] == null)
                {
                    Debug.LogError("[BookControl] MagicTexture No[" + i + "] not found");
                }
            }

        }



        void Update()
        {

            if (isTurnPage == true)
            {

                mPosCompCurrentTime += Time.deltaTime;

                // For example, with mPosCompTime 1 and frames of 0.4 s, the counter reaches 1.2
                // after three frames. The swap then runs and the counter restarts from 0, dropping
                // the 0.2 excess.
                if (mPosCompCurrentTime >= mPosCompTime)
                {
                    // NextPage has already switched CurrentPage, so the page whose Turn animation
                    // just played goes to NextPagePos.
                    CurrentPage.SetTransformZ(CurrentPagePos);

                    if (CurrentPage == Page01)
                    {
                        Page02.SetTransformZ(NextPagePos);
                    }
                    else
                    {
                        Page01.SetTransformZ(NextPagePos);
                    }

                    mPosCompCurrentTime = 0;

                }
            }


        }


        /// <summary>
        /// Check if Animation is turning
        /// </summary>
        /// <returns></returns>
        public bool IsAnimationTurn()
        {

            // A turn counts as in progress while either page's flag is set. PageControl clears its
            // flag after TurnTimer seconds.
            if (Page01.IsAnimationTurn() == true || Page02.IsAnimationTurn() == true)
            {
                return true;
            }

            return false;

        }


        /// <summary>
        /// Turn to next page
        /// </summary>
        /// <returns>already turn=false, other=true </returns>
        public bool NextPage()
        {

            // Refusing while a page is still turning stops CurrentPage from swapping in the middle
            // of an animation.
            if (IsAnimationTurn() == true)
            {
                return false;
            }


            // The Turn animation plays on the outgoing page; CurrentPage switches to the other
            // page only after that.
            CurrentPage.NextPage();

            if (CurrentPage == Page01)
            {
                CurrentPage = Page02;
            }
            else
            {
                CurrentPage = Page01;
            }

            isTurnPage = true;
            // Restarting the counter delays the depth swap by a full mPosCompTime from the start
            // of this turn.
            mPosCompCurrentTime = 0;

            return true;

        }


        /// <summary>
        /// Set Current Page time's texture
        /// </summary>
        /// <param name="_EMagic">Magic type of the texture</param>
        public void SetCurrentPageMagicTex(eMagic _EMagic)
        {
            // _EMagic is used as an array index, so its value must be below MagicTexture.Length.
            CurrentPage.SetMagicTexture(MagicTexture[(int)_EMagic]);
        }

        /// <summary>
        /// Set Next Page time's texture
        /// </summary>
        /// <param name="_EMagic">Magic type of the texture</param>
        public void SetNextPageMagicTex(eMagic _EMagic)
        {

            // The non-current page becomes current on the next accepted NextPage, so its texture
            // can be set before the turn.
            if (CurrentPage == Page01)
            {
                Page02.SetMagicTexture(MagicTexture[(int)_EMagic]);
            }
            else
            {
                Page01.SetMagicTexture(MagicTexture[(int)_EMagic]);
            }

        }

        /// <summary>
        /// Set Current Page Color
        /// </summary>
        /// <param name="_color">Color of the page</param>
        public void SetCurrentPageColor(Color _color)
        {
            // PageControl fades the sub-texture color toward _color over its own timer instead of
            // setting it at once.
            CurrentPage.SetColor(_color);
        }

    }
}
