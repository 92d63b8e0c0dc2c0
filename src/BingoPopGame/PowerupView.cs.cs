/*
 * Drives a radial powerup meter: `Configure` stores how many calls fill one powerup and a
 * depletion callback, then clones the divider graphic once per call around the circle.
 * `OnPowerupChanged` either reports depletion when given null data, or turns the powerup level
 * into a new fill fraction, plays a pop and glow or a fill sound, and swaps the icon by powerup
 * type. `Update` then eases the fill each frame from the previous target to the new one.
 * `Configure` has to run before the first change, because the fill fraction divides by the stored
 * call count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Library.Animation;

namespace BingoPopGame
{
    public class PowerupView : MonoBehaviour
    {
        //powerupmeter images
        public Sprite CherryTileIcon;
        public Sprite CoinTileIcon;
        public Sprite XpTileIcon;
        public Sprite ExtraDaubIcon;
        public Sprite DoubleDaubIcon;
        public Sprite InstantBingoIcon;
        public Sprite TripleDaubIcon;
        public Sprite QuadrupleDaubIcon;

        public Image RadialFill;
        public Image PowerupImage;
        public Image PowerupGlow;
        public GameObject RadialDivider;
        public AnimationCurve LerpEasing;

        private System.Action m_OnPowerupsDepleted = null;
        private List<GameObject> m_Dividers = new List<GameObject>();
        private int m_callsPerPowerup;
        private float m_targetValue;
        private float m_previousValue;
        private float m_valueCounter;
        private const float VALUESCALE = 1.5f;

        void Update()
        {
            // The counter grows by 1.5 per second, so the first 0 to 1 stretch of the easing curve
            // plays out in about 0.67 seconds; `LerpUnclamped` lets a curve that rises above 1
            // overshoot the target fill.
            m_valueCounter += Time.deltaTime * VALUESCALE;
            RadialFill.fillAmount = Mathf.LerpUnclamped(m_previousValue, m_targetValue, LerpEasing.Evaluate(m_valueCounter));
        }

        public void Configure(int _callsPerPowerup, System.Action powerupsDepleted)
        {
            m_callsPerPowerup = _callsPerPowerup;
            m_OnPowerupsDepleted = powerupsDepleted;

            GenerateDividers();
        }

        public void OnPowerupChanged(PowerupData powerupData)
        {
            if (powerupData == null)
            {
                if (m_OnPowerupsDepleted != null)
                {
                    m_OnPowerupsDepleted();
                }

                return;
            }

            // The start point is the old target rather than the fill currently on screen, so a
            // change that arrives mid-ease restarts the ease from where the last one was heading.
            m_previousValue = m_targetValue;
            // Float division gives the fill fraction, for example level 2 with 4 calls per powerup
            // gives 0.5; a count of zero, as before `Configure` runs, gives no usable fraction.
            m_targetValue = (float)powerupData.m_powerupLevel / (float)m_callsPerPowerup;
            m_valueCounter = 0;

            // Level 0 plays the pop and glow and no fill sound; any other level plays only the
            // fill sound, and only when a `BingoPop` instance exists.
            if (powerupData.m_powerupLevel == 0)
            {
                VelrilixAnim.Get().PopAndJiggle(PowerupImage.gameObject, 0.5f, null);
                VelrilixAnim.Get().FadeInOut(PowerupGlow.gameObject, Color.clear, Color.white, 0.25f, VALUESCALE, null);
            }
            else if (BingoPop.Get() != null)
            {
                BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnPowerUpFill);
            }

            // A type with no case here leaves the previous icon in place.
            switch (powerupData.m_powerupType)
            {
                case (int)BPPowerupData.PowerupType.CherryTile:
                    PowerupImage.sprite =  CherryTileIcon;
                    break;
                case (int)BPPowerupData.PowerupType.CoinTile:
                    PowerupImage.sprite =  CoinTileIcon;
                    break;


                case (int)BPPowerupData.PowerupType.DoubleDaub:
                    PowerupImage.sprite = DoubleDaubIcon;
                    break;
                case (int)BPPowerupData.PowerupType.TripleDaub:
                    PowerupImage.sprite = TripleDaubIcon;
                    break;
                case (int)BPPowerupData.PowerupType.QuadrupleDaub:
                    PowerupImage.sprite = QuadrupleDaubIcon;
                    break;

                case (int)BPPowerupData.PowerupType.ExtraDaub:
                    PowerupImage.sprite = ExtraDaubIcon;
                    break;
                case (int)BPPowerupData.PowerupType.InstantBingo:
                    PowerupImage.sprite = InstantBingoIcon;
                    break;
                case (int)BPPowerupData.PowerupType.XpTile:
                    PowerupImage.sprite = XpTileIcon;
                    break;
            }
        }

        void GenerateDividers()
        {
            // The loop counter is a float so that i / m_callsPerPowerup divides as floats; with 4
            // calls the clones get rotations of 0, 90, 180 and 270 degrees.
            for (float i = 0; i < m_callsPerPowerup; i++)
            {
                var newDivider = GameObject.Instantiate(RadialDivider);
                // Passing false keeps the template's local placement, so each clone sits over the
                // template under the same parent before it is rotated.
                newDivider.transform.SetParent(RadialDivider.transform.parent, false);
                newDivider.transform.Rotate(new Vector3(0, 0, Mathf.Lerp(0, 360, (i / m_callsPerPowerup))));
                m_Dividers.Add(newDivider);
            }
        }
    }
}
