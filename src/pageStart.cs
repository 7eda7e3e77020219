/*#! opt:HealthDown,0 #*/
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class pageStart : UIMgr
{
    protected override void Awake()
    {
        base.Awake();
        // The tap warning starts hidden.
        goTapTapWarn.SetActive(false);
    }

    public Text textStart;
    public Image imgLogo;
    public Image imgWhite;

    bool bLoaded = false;
    bool bSettingUnitSprite = false;
    public GameObject goTapTapWarn;

    Coroutine cr;
    public Text textDMMWarm;
    /// <summary>
    /// Sets the start prompt from string key UI0036, hides textDMMWarm, and keeps the blink
    /// coroutine's handle so Update can stop it on the scene change.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        textStart.text = BData.GetStrings("UI0036");
        textDMMWarm.gameObject.SetActive(false);

        cr = StartCoroutine(Startblink());

        GPGSMgr.single.InitializeGPGS();
    }

    /// <summary>
    /// The body runs once, on the first LateUpdate, and gives each unit in BData.dictUnit its five
    /// sprites from the loader for its kind. isHero is tested first, so a unit also flagged as a
    /// monster gets hero sprites. Units that match no branch keep what they had. Update waits for
    /// bSettingUnitSprite before it accepts a tap.
    /// </summary>
    public void LateUpdate()
    {
        if (bSettingUnitSprite == false)
        {
            foreach (var kvp in BData.dictUnit)
            {
                if (kvp.Value.isHero)
                {
                    kvp.Value.imgIcon = ResourceMgr.GetHeroSprite(kvp.Value.strIcon);
                    kvp.Value.imgDie = ResourceMgr.GetHeroSprite(kvp.Value.strSpriteDead);
                    kvp.Value.imgPrisoner = ResourceMgr.GetHeroSprite(kvp.Value.strPrisoner);
                    kvp.Value.imgAtk = ResourceMgr.GetHeroSprite(kvp.Value.strAtk);
                    kvp.Value.imgIdle = ResourceMgr.GetHeroSprite(kvp.Value.strSprite);
                }
                else if (kvp.Value.isMonster)
                {
                    kvp.Value.imgIcon = ResourceMgr.GetMonsterSprite(kvp.Value.strIcon);
                    kvp.Value.imgDie = ResourceMgr.GetMonsterSprite(kvp.Value.strSpriteDead);
                    kvp.Value.imgPrisoner = ResourceMgr.GetMonsterSprite(kvp.Value.strPrisoner);
                    kvp.Value.imgAtk = ResourceMgr.GetMonsterSprite(kvp.Value.strAtk);
                    kvp.Value.imgIdle = ResourceMgr.GetMonsterSprite(kvp.Value.strSprite);
                }
                else if (kvp.Value.eUnitType == CALMENO.UnitType.eMawang)
                {
                    kvp.Value.imgIcon = ResourceMgr.GetMWSprite(kvp.Value.strIcon);
                    kvp.Value.imgDie = ResourceMgr.GetMWSprite(kvp.Value.strSpriteDead);
                    kvp.Value.imgPrisoner = ResourceMgr.GetMWSprite(kvp.Value.strPrisoner);
                    kvp.Value.imgAtk = ResourceMgr.GetMWSprite(kvp.Value.strAtk);
                    kvp.Value.imgIdle = ResourceMgr.GetMWSprite(kvp.Value.strSprite);
                }
            }

            bSettingUnitSprite = true;
        }
    }
    /// <summary>
    /// Fades the logo in over one second, holds, then fades the logo and imgWhite out together, all
    /// in unscaled time.
    /// </summary>
    IEnumerator Startblink()
    {
        float fTime = 0;
        var cl = Color.white; cl.a = 0;

        //fade in
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            cl.a = fTime;
            imgLogo.color = cl;
            
            if (fTime >= 1)
                break;

            yield return null;
        }

        // The logo holds at full opacity for one second of unscaled time, like the fades.
        yield return new WaitForSecondsRealtime(1);

        //active
        fTime = 0;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            cl.a = 1 - fTime;
            imgLogo.color = imgWhite.color = cl;

            if (fTime >= 1)
                break;

            yield return null;
        }
        cl = Color.white; cl.a = 0;
        textStart.color = cl;

        fTime = 0;


        // A tap counts only from here, since Update checks bLoaded.
        bLoaded = true;

        while (true)
        {
            // At half speed the phase gains 0.5 per second, and the absolute sine repeats every 1
            // in phase, so the prompt pulses once every two seconds. The loop never ends on its
            // own.
            fTime += Time.unscaledDeltaTime * 0.5f;

            cl.a = Mathf.Abs(Mathf.Sin(fTime * Mathf.PI));
            textStart.color = cl;
            
            yield return null;
        }
    }

    bool bChange = false;
    protected override void Update()
    {
        base.Update();
        // Fires on a mouse-button release only after the intro has finished and the sprites are
        // set. bChange makes it one-shot, so later taps are ignored while the scene change runs.
        if (Input.GetMouseButtonUp(0) && bLoaded && bChange == false && bSettingUnitSprite)
        {
            bChange = true;

            PlaySoundOneShot("Menu3D_pageStart");
            ChangeScene("1_Title", 1, 1, Color.gray);

            if (cr != null)
                StopCoroutine(cr);
        }
    }
}
