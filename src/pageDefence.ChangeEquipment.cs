/*#! opt:HealthDown,0 #*/
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using CALMENO;

public partial class pageDefence : UIMgr
{
    private static readonly string HeroTag = "Hero";
    private static readonly string HeroPrefabName = "HeroUnit";

    #region Defence UI Field
    //Stun, Entangle, Miss, Illusion Msg
    private static readonly string StunMsg         = "STUN";
    private static readonly string EntangleMsg     = "ENTANGLE";
    private static readonly string MissMsg         = "MISS";
    private static readonly string IllusionMsg     = "ILLUSION";

    //Sort Type
    public enum SortType
    {
        /// <summary>
        /// Numbering starts at 1, so eAtk through eGrade are 2 to 6 and the default value 0 matches
        /// no member.
        /// </summary>
        eHP = 1,
        eAtk,
        eDef,
        eLv,
        eGet,
        eGrade,
    }
    #endregion

    #region Effect or String field
    private static readonly string strHitLine       = "HitLine";
    private static readonly string strRandHit1      = "010_01";
    private static readonly string strRandHit2      = "010_02";
    private static readonly string strRandHit3      = "011_01";
    private static readonly string strRandHit4      = "011_02";

    /// <summary>
    /// One-argument format strings: 12 becomes "(12)" and "(x12)".
    /// </summary>
    private static readonly string strBlockDmg      = "({0})";
    private static readonly string strCountDmg      = "(x{0})";
    #endregion

    /// <summary>
    /// Coroutine that plays the two-card equipment merge in stages, all in unscaled time: shake,
    /// fade the cards while the equipment scales in, slide the pieces toward each other, swap in
    /// the after views with a pulse, shrink the pieces away, then fade in the after images.
    /// isCardAnimationPlay stays true and goShowCardBG stays shown from start to end. Either
    /// equipment transform may be null, and every step that touches it is then skipped. The other
    /// arguments are used without checks.
    /// </summary>
    IEnumerator ChangeEquipment(RectTransform rt1, Image img1, RectTransform rtEquip1, RectTransform rtAfter1, Image imgAfter1, RectTransform rt2, Image img2, RectTransform rtEquip2, RectTransform rtAfter2, Image imgAfter2)
    {
        isCardAnimationPlay = true;

        goShowCardBG.SetActive(true);
        rt1.gameObject.SetActive(true);
        rt2.gameObject.SetActive(true);

        float fEquipSizeX = 0f;
        // These defaults are never read when the matching equipment is null, since every use sits
        // inside its null check.
        Vector2 vDef1 = Vector2.one;
        Vector2 vDef2 = Vector2.one;
        if (rtEquip1 != null)
        {
            fEquipSizeX = rtEquip1.sizeDelta.x;

            rtEquip1.pivot = new Vector2(0.5f, 0.5f);
            // Equipment starts at zero scale so the fade stage can grow it to full size.
            rtEquip1.localScale = Vector2.zero;
            rtEquip1.anchoredPosition = new Vector2(-rt1.sizeDelta.x * 0.5f, 0f);
            img1.color = Color.white;

            vDef1 = rtEquip1.anchoredPosition;
        }

        if (rtEquip2 != null)
        {
            // With both pieces present, the slide distance comes from rtEquip2's width, replacing
            // rtEquip1's.
            fEquipSizeX = rtEquip2.sizeDelta.x;

            rtEquip2.pivot = new Vector2(0.5f, 0.5f);
            rtEquip2.localScale = Vector2.zero;
            rtEquip2.anchoredPosition = new Vector2(rt2.sizeDelta.x * 0.5f, 0f);
            img2.color = Color.white;

            vDef2 = rtEquip2.anchoredPosition;
        }


        rtAfter1.gameObject.SetActive(false);
        rtAfter2.gameObject.SetActive(false);
        // The after images start fully transparent and the last stage fades them in.
        imgAfter1.color = new Color(0, 0, 0, 0);
        imgAfter2.color = new Color(0, 0, 0, 0);
        
        rt1.pivot = new Vector2(1f, 0.5f);
        rt2.pivot = new Vector2(0f, 0.5f);
        rtAfter1.pivot = new Vector2(1f, 0.5f);
        rtAfter2.pivot = new Vector2(0f, 0.5f);

        float fTime = 0f;
        float fRate = 0f;
        Vector2 vSize = new Vector2(0.2f, 0.2f);

        #region Shaking
        float shake_decay = 0.3f;
        float shake_intensity = 10.0f;
        Vector3 vEquip = img1.rectTransform.anchoredPosition;
        // Intensity drops 0.3 per frame from 10, so the shake lasts about 34 frames whatever the
        // frame time.
        while (shake_intensity > 0.0f)
        {
            img1.rectTransform.anchoredPosition = vEquip + UnityEngine.Random.insideUnitSphere * shake_intensity;
            img2.rectTransform.anchoredPosition = vEquip + UnityEngine.Random.insideUnitSphere * shake_intensity;
            shake_intensity -= shake_decay;
            yield return null;
        }
        #endregion

        #region Change Animation
        Color co = Color.white;
        co.a = 1f;
        while (fTime < 1f)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);
            // The cards go from opaque to clear while the equipment grows from scale 0 to 1 over
            // one second.
            fRate = Easing.Quintic.In(fTime);
            co.a = 1f - fRate;
            img1.color = co;
            img2.color = co;

            if (rtEquip1 != null)
            {
                rtEquip1.localScale = Vector2.one * fRate;
            }

            if (rtEquip2 != null)
            {
                rtEquip2.localScale = Vector2.one * fRate;
            }

            yield return null;
        }

        #endregion

        // A short real-time pause between the fade and the slide.
        yield return new WaitForSecondsRealtime(0.1f);

        fTime = 0f;
        #region Join Equipment
        while (fTime < 1f)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);
            fRate = Easing.Cubic.In(fTime);

            if (rtEquip1 != null)
            {
                // Each piece moves fEquipSizeX toward the other, rtEquip1 in +x and rtEquip2 in
                // -x. It is measured from its start point, so the last frame lands exactly that
                // far away.
                rtEquip1.anchoredPosition = new Vector2(vDef1.x + fEquipSizeX * fRate, rtEquip1.anchoredPosition.y);
            }

            if (rtEquip2 != null)
            {
                rtEquip2.anchoredPosition = new Vector2(vDef2.x - fEquipSizeX * fRate, rtEquip2.anchoredPosition.y);
            }
            yield return null;
        }

        rt1.gameObject.SetActive(false);
        rtAfter1.gameObject.SetActive(true);

        rt2.gameObject.SetActive(false);
        rtAfter2.gameObject.SetActive(true);

        vSize = new Vector2(0.2f, 0.2f);

        fTime = 0f;
        while (fTime < 1f)
        {
            // At double rate this pulse takes half a second. Sin(fTime*PI) rises to 1 at the
            // midpoint and falls back to 0, so the scale peaks at 1.2 and ends at 1.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 2f, 1f);

            if (rtEquip1 != null)
            {
                rtEquip1.localScale = Vector2.one + vSize * Mathf.Sin(fTime * Mathf.PI);
            }

            if (rtEquip2 != null)
            {
                rtEquip2.localScale = Vector2.one + vSize * Mathf.Sin(fTime * Mathf.PI);
            }
            
            yield return null;
        }
        #endregion


        bool bChange = false;

        fTime = 0f;
        #region remove
        // Pivot and position are reset before shrinking: rtEquip1 is placed from rtAfter2's
        // height, and rtEquip2 from rtAfter1's size.
        if (rtEquip1 != null)
        {
            rtEquip1.pivot = new Vector2(0f, 1f);
            rtEquip1.anchoredPosition = new Vector2(0, rtAfter2.sizeDelta.y * 0.5f);
        }

        if (rtEquip2 != null)
        {
            rtEquip2.pivot = new Vector2(0f, 1f);
            rtEquip2.anchoredPosition = new Vector2(-rtAfter1.sizeDelta.x, rtAfter1.sizeDelta.y * 0.5f);
        }


        while (true)
        {
            // At 1.5 times speed the shrink takes about 0.67 seconds.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.5f, 1f);
            fRate = Easing.Quartic.In(fTime);

            if (rtEquip1 != null)
            {
                rtEquip1.localScale = Vector2.one * (1f - fRate);
            }

            if (rtEquip2 != null)
            {
                rtEquip2.localScale = Vector2.one * (1f - fRate);
            }

            // bChange makes the particles play once, on the first frame the eased rate reaches
            // 0.5.
            if (fRate >= 0.5f && bChange == false)
            {
                if (rtEquip1 != null)
                    ParticleMgr.Play("UICardSelect", rtEquip1.transform.position);

                if (rtEquip2 != null)
                    ParticleMgr.Play("UICardSelect", rtEquip2.transform.position);

                bChange = true;
            }
            // The check comes after the scale is applied, so the last frame sets zero scale before
            // the loop ends.
            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }

        if (rtEquip1 != null)
        {
            rtEquip1.gameObject.SetActive(false);
        }

        if (rtEquip2 != null)
        {
            rtEquip2.gameObject.SetActive(false);
        }

        #endregion

        #region set item
        fTime = 0f;
        co = Color.white;
        co.a = 0f;
        bChange = false;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);
            co.a = fTime;

            // The pieces cross over here: rtEquip1 being present fades in imgAfter2, and rtEquip2
            // fades in imgAfter1.
            if (rtEquip1 != null)
            {
                imgAfter2.color = co;
            }

            if (rtEquip2 != null)
            {
                imgAfter1.color = co;
            }

            // The sound plays once, half a second into the fade.
            if (fTime >= 0.5f && bChange == false)
            {
                PlaySoundOneShot("DropGauntlets01_setEq");
                bChange = true;
            }

            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }
        #endregion

        // After a one-second hold, every view used is hidden and the busy flag is cleared, ready
        // for the next run.
        yield return new WaitForSecondsRealtime(1f);

        rt1.gameObject.SetActive(false);
        rt2.gameObject.SetActive(false);
        rtAfter1.gameObject.SetActive(false);
        rtAfter2.gameObject.SetActive(false);
        if (rtEquip1 != null)
        {
            rtEquip1.gameObject.SetActive(false);
        }

        if (rtEquip2 != null)
        {
            rtEquip2.gameObject.SetActive(false);
        }

        goShowCardBG.SetActive(false);
        isCardAnimationPlay = false;
    }
}
