/*
 * Runs a step-by-step coffee-making mini-game inside a popup: the spoon carries powder from the
 * box to the mixing cup, the kettle pours water, candies are dragged into the cup, tilting the
 * phone shakes the mixer until a progress bar fills, and the mixer is then dragged onto the coffee
 * cup to pour. Drag hovers arrive through the public OnHover* callbacks, while Update polls the
 * mouse for candy dragging and the accelerometer for shaking. Each stage ends by sliding its props
 * out with DOTween, sliding the next ones in and moving the looping HandTip hint to them. Shared
 * flags such as m_spoonType, m_touchCandy, m_colMixCup and m_enableMove decide which input is
 * acted on at any moment.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class CoffeePopupCtr : BasePopUp
{

    /// <summary>
    /// Spoon state machine. Get means an empty spoon may scoop at the box, Put means a loaded spoon
    /// may tip into the cup, Move means it just changed and waits for OnHoverOut, and None ignores
    /// the spoon. Members after kTypeNone take the consecutive values that follow it.
    /// </summary>
    enum kSpoonType
    {
        kTypeNone = 9876,
        kTypeMove,
        kTypeGet,
        kTypePut,
    }

    [Space] public Transform HandTip;

    [Space] public Transform phoneTip;
    public Transform        spoonCoffee;
    public Transform        spoon;
    public Transform        coffeeBox;

    public Transform kettle;
    public Transform candys;
    public Transform mixTool;

    public Transform coffeeCup;

    public Image coffeeFen;

    public Image water;
    public Image candy;
    public Image coffee;
    public Image milk;

    public ParticleSystem waterParticle;
    public ParticleSystem coffeeParticle;
    public ProgressBar    proBar;


    /// <summary>
    /// Set when the candy jar is pressed, so Update makes the candy image follow the pointer until
    /// release or a hit on the cup.
    /// </summary>
    bool m_touchCandy = false;

    kSpoonType m_spoonType = kSpoonType.kTypeNone;

    /// <summary>
    /// True while the spoon holds powder. OnHoverOut reads it to choose between Put and Get.
    /// </summary>
    bool m_spoonCoffee = false;

    /// <summary>
    /// True while a candy drop animation runs. It blocks new presses on the jar and the candy drag
    /// branch in Update.
    /// </summary>
    bool m_colMixCup = false;

    public BoxCollider2D mixCupCollider;
    public LayerMask     masklayer;

    /// <summary>
    /// Number of candies dropped into the cup. It picks the jar sprite index, and reaching 3 ends
    /// the candy stage.
    /// </summary>
    int m_candyCount = 0;

    /// <summary>
    /// Turns on the tilt-to-shake phase in Update. HideCandys sets it and the full progress bar
    /// clears it.
    /// </summary>
    bool    m_enableMove = false;
    Vector3 m_mixToolOrigin;
    
    /// <summary>
    /// Counts side changes of the tilt, and each change adds 1/100 to the progress bar.
    /// </summary>
    float m_flipCount = 0;

    /// <summary>
    /// Side of the last counted tilt. Only a reading on the other side counts, so holding the phone
    /// still adds nothing.
    /// </summary>
    bool m_isLeft = false;

    bool m_isPlaying = false;

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();

        StartCoroutine(Init());
    }

    /// <summary>
    /// Waits for the end of the frame, then arms the spoon for scooping and slides it in.
    /// HandTip.DOKill stops any earlier hint loop before the new endless (-1) loop starts.
    /// </summary>
    IEnumerator Init()  
    {
        yield return new WaitForEndOfFrame();

        m_spoonType = kSpoonType.kTypeGet;

        spoon.DOLocalMoveX(181f, 0.5f).OnComplete(() =>
        {
            if (HandTip)
            {
                HandTip.DOKill();
                HandTip.gameObject.SetActive(true);

                HandTip.localPosition = new Vector3(192f, -103f);
                HandTip.DOLocalMove(new Vector3(-82f, -88), 1.2f).SetLoops(-1);
            }
        });
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
    }

    /// <summary>
    /// Scooping happens only in Get state and on the collider named "coffeeBox". Showing the powder
    /// and switching to Move means the spoon must leave the box before it can tip.
    /// </summary>
    public void OnHoverCoffeeBox(CollisionTriggerTool tool)
    {
        if (m_spoonType == kSpoonType.kTypeGet)
        {
            if (tool.currentCollider.name == "coffeeBox")
            {
                if (m_spoonCoffee)
                {
                    return;
                }

                spoonCoffee.localScale = Vector3.one;
                m_spoonCoffee          = true;
                m_spoonType            = kSpoonType.kTypeMove;
            }
        }
    }

    /// <summary>
    /// Each tip into "part1" adds 0.33 to the powder alpha. Starting from alpha 0 this gives 0.33,
    /// 0.66 and 0.99, so the third tip passes 0.9, snaps the alpha to 1 and puts the spoon into
    /// None.
    /// </summary>
    public void OnHoverCoffeeMix(CollisionTriggerTool tool)
    {
        if (m_spoonType == kSpoonType.kTypePut)
        {
            if (tool.currentCollider.name == "part1")
            {
                if (!m_spoonCoffee)
                {
                    return;
                }

                m_spoonCoffee = false;

                m_spoonType = kSpoonType.kTypeMove;

                spoonCoffee.localScale = Vector3.zero;

                var color = coffeeFen.color;
                color.a      += 0.33f;
                coffeeFen.color = color;
                AudioManager.Instance.PlaySoundEffect("effect/Pour flour");
                if (color.a > 0.9f)
                {
                    color.a         = 1f;
                    coffeeFen.color = color;
                    m_spoonType     = kSpoonType.kTypeNone;

                    // The handler is removed before it is added, so repeated completions never
                    // attach it twice.
                    tool.drager.OnTweenOverAction -= OnSpoonBack1;
                    tool.drager.OnTweenOverAction += OnSpoonBack1;
                    CoffeePageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                    CoffeePageManager.Instance.togetherParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
                }
            }
        }
    }

    /// <summary>
    /// Runs when the spoon leaves a collider and turns the waiting Move state into Put if the spoon
    /// is loaded, or into Get if it is empty. This gives the back-and-forth cycle between the box
    /// and the cup.
    /// </summary>
    public void OnHoverOut(CollisionTriggerTool tool)
    {
        if (m_spoonType == kSpoonType.kTypeMove && m_spoonCoffee)
        {
            m_spoonType = kSpoonType.kTypePut;
        }

        if (m_spoonType == kSpoonType.kTypeMove && !m_spoonCoffee)
        {
            m_spoonType = kSpoonType.kTypeGet;
        }
    }

    /// <summary>
    /// Called through the dragger's OnTweenOverAction after the last scoop. It unsubscribes itself
    /// so it runs once, turns dragging off, sends the box and spoon off to x 600, and brings the
    /// kettle in after a 0.8 s delay.
    /// </summary>
    public void OnSpoonBack1(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnSpoonBack1;
        drager.enabled = false;


        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        coffeeBox.DOLocalMoveX(600, 0.5f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.1f);
        drager.transform.DOLocalMoveX(600, 0.5f);


        kettle.DOLocalMoveX(160, 0.5f).SetDelay(0.8f).OnComplete(() =>
        {
            if (HandTip)
            {
                HandTip.DOKill();
                HandTip.gameObject.SetActive(true);

                HandTip.localPosition = new Vector3(192f, -103f);
                HandTip.DOLocalMove(new Vector3(-82f, -88), 1.2f).SetLoops(-1);
            }
        });

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.8f);
    }

    /// <summary>
    /// Drag input is turned off first so the scripted pour cannot be disturbed. The sequence moves
    /// the kettle to the pour spot, tilts it 45°, starts the water particle and a 2 s fade-in,
    /// holds 1.5 s, rotates back, slides the kettle off and slides the candy jar in.
    /// </summary>
    public void OnHoverKettle(CollisionTriggerTool tool)
    {
        var trans = tool.GetComponent<Transform>();

        tool.SetDragEnable(false);

        var seq = DOTween.Sequence();

        seq.Append(trans.DOLocalMove(new Vector3(77, 122), 0.5f));
        seq.Append(trans.DOLocalRotate(new Vector3(0, 0, 45f), 0.5f));
        seq.AppendCallback(() =>
        {
            waterParticle.gameObject.SetActive(true);
            waterParticle.Play();
            water.DOFade(1, 2f);
            AudioManager.Instance.PlaySoundEffect("effect/Pour Cereal");
        });

        seq.AppendInterval(1.5f);

        seq.Append(trans.DOLocalRotate(Vector3.one, 0.5f));

        seq.Append(trans.DOLocalMoveX(600, 0.5f).OnPlay(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        }));

        seq.Append(candys.DOLocalMoveX(130, 0.5f).OnPlay(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        }));
        seq.Play().OnComplete(() =>
        {
            if (HandTip)
            {
                HandTip.DOKill();
                HandTip.gameObject.SetActive(true);

                HandTip.localPosition = new Vector3(179f, -205f);

                HandTip.DOLocalMove(new Vector3(-82f, -88), 1.2f).SetLoops(-1);
            }
        });
    }

    /// <summary>
    /// Ignored while a drop is animating. The jar sprite becomes candys{count+2} while held and
    /// goes back to candys{count+1} on release, so with 1 candy dropped it shows candys3, then
    /// candys2.
    /// </summary>
    public void OnDownCandys()
    {
        if (m_colMixCup)
        {
            return;
        }

        m_touchCandy = true;

        if (HandTip.gameObject.activeSelf)
        {
            HandTip.DOKill();
            HandTip.gameObject.SetActive(false);
        }

        AudioManager.Instance.PlaySoundEffect("UI/button36");
        StartCoroutine(LoadSpriteAndReplace($"Level4/coffeepopup/candys{m_candyCount + 2}.png",
                                            candys.GetComponent<Image>()));
    }

    void Update()
    {
        // On the press frame both the down branch and the held branch run. While m_colMixCup is
        // true this whole block is skipped, so a release during a drop does nothing and the drop
        // sequence itself clears m_touchCandy.
        if (m_touchCandy)
        {
            if (!m_colMixCup)
            {
                if (Input.GetMouseButtonDown(0))                                                                // clicked
                {
                    candy.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    candy.transform.localScale = Vector3.one;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    candy.transform.localScale = Vector3.zero;
                    candy.transform.position   = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    m_touchCandy               = false;
                    StartCoroutine(LoadSpriteAndReplace($"Level4/coffeepopup/candys{m_candyCount + 1}.png",
                                                        candys.GetComponent<Image>()));
                }

                if (Input.GetMouseButton(0))
                {
                    candy.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                    // Looks for colliders on masklayer under the pointer within depth -100..100.
                    // Only mixCupCollider starts a drop.
                    var overlaps =
                            Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),   masklayer,
                                                      -100f, 100f);

                    if (overlaps != null && overlaps.Length > 0)
                    {
                        foreach (var overlap in overlaps)
                        {
                            if (overlap == mixCupCollider)
                            {
                                m_colMixCup = true;
                                AudioManager.Instance.PlaySoundEffect("effect/ice drop", 1, 0.4f);
                                var cupImage = mixTool.transform.Find("image");
                                var seq = DOTween.Sequence();
                                // The candy moves above the cup, then is made the first child of
                                // the cup image so it draws behind the cup's other children while
                                // it falls to y -26.
                                seq.Append(candy.transform.DOLocalMove(new Vector3(-127, 102), 0.5f));
                                seq.AppendCallback(() =>
                                {
                                    candy.transform.SetParent(cupImage);
                                    candy.transform.SetAsFirstSibling();
                                });

                                seq.AppendInterval(0.1f);

                                seq.Append(candy.transform.DOLocalMoveY(-26, 0.5f));

                                seq.AppendCallback(() =>
                                {
                                    // The candy goes back under container and is hidden so the
                                    // same image can be reused for the next candy.
                                    candy.transform.SetParent(container);

                                    candy.transform.localScale = Vector3.zero;
                                    m_touchCandy               = false;
                                    m_colMixCup                = false;
                                    m_candyCount++;
                                    // After the third candy, part2 of the mixer fades in, the jar
                                    // stops reacting to touch and HideCandys moves on to the
                                    // shaking stage.
                                    if (m_candyCount == 3)
                                    {
                                        CoffeePageManager.Instance.togetherParticle.transform.position =
                                                mixCupCollider.transform.position;
                                        CoffeePageManager.Instance.togetherParticle.Play();
                                        AudioManager.Instance.PlaySoundEffect("UI/shiny");
                                        mixTool.Find("image/part2").GetComponent<Image>().DOFade(1f, 0.1f);
                                        candys.GetComponent<UITouchScale>().enabled = false;
                                        StartCoroutine(HideCandys());
                                    }
                                });
                                seq.Play();
                            }
                        }
                    }
                }
            }
        }


        if (m_enableMove)
        {
            // Only a sign change of acceleration.x counts. A first reading of 0 or more counts
            // because m_isLeft starts false, and any other case returns from Update.
            Vector3 euler = Vector3.zero;
            euler.z = Input.acceleration.x;

            if (euler.z >= 0 && !m_isLeft)
            {
                euler.z  = 1f;
                m_isLeft = true;
            }
            else if (euler.z < 0 && m_isLeft)
            {
                euler.z  = -1;
                m_isLeft = false;
            }
            else
            {
                return;
            }

            m_flipCount += 1;

            euler.z = euler.z * 15f;

            mixTool.transform.localRotation = Quaternion.Euler(euler);

            // Needs 100 side changes. Progress is 21/100 = 0.21 when the phone hint is removed,
            // and at 100 it reaches 1.0, which is past 0.99.
            proBar.progress = m_flipCount / 100f;
            PlayEffectSoundDelay("effect/Shake water bottle", 3.6f);
            if (proBar.progress > 0.2f && phoneTip != null)
            {
                DestroyImmediate(phoneTip.gameObject);
                phoneTip = null;
            }

            // Ends the shake: the sound stops, the bar shrinks away and the rotation resets. The
            // powder and water images hide and the mixer's part2 is swapped for its coffee layer.
            // The mixer becomes draggable again and the coffee cup slides in with a new hint.
            if (proBar.progress > 0.99f)
            {
                AudioManager.Instance.StopSoundEffect("effect/Shake water bottle");
                proBar.progress = 1f;
                proBar.transform.DOScale(Vector3.zero, 0.3f);
                m_enableMove = false;
                mixTool.transform.localRotation = Quaternion.Euler(Vector3.zero);

                coffeeFen.gameObject.SetActive(false);

                water.gameObject.SetActive(false);

                mixTool.Find("image/part2").GetComponent<Image>().DOFade(0f, 0.1f);
                mixTool.Find("image/part1/coffee").GetComponent<Image>().DOFade(1f, 0.1f);
                AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
                mixTool.DOLocalMoveX(125f, 0.5f).OnComplete(() => 
                {
                    mixTool.gameObject.GetComponent<UGUIDrag>().enabled            = true;
                        mixTool.gameObject.GetComponent<CollisionTriggerTool>().enabled = true;
                });

                AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.1f);
                coffeeCup.DOLocalMoveX(-116, 0.5f).OnComplete(() =>
                {
                    if (HandTip)
                    {
                        HandTip.DOKill();
                        HandTip.gameObject.SetActive(true);
                        HandTip.localPosition = new Vector3(162f, -140f);

                        HandTip.DOLocalMove(new Vector3(-80f, -193), 1.2f).SetLoops(-1);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Plays the sound at most once per delay window: m_isPlaying is set when the sound starts and
    /// cleared after the interval, so calls made meanwhile do nothing. With 3.6 seconds the shake
    /// loop is not restarted on every flip.
    /// </summary>
    public void PlayEffectSoundDelay(string url, float delay)
    {
        if (!m_isPlaying)
        {
            var seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(url);
                m_isPlaying = true;
            });
            seq.AppendInterval(delay);
            seq.AppendCallback(() =>
            {
                m_isPlaying = false;
            });
        }
    }
    
    /// <summary>
    /// Waits for the end of the frame, slides the jar out, and moves the mixer to the centre after
    /// 0.5 s. After 1 s it enables tilting and shows the bar and phone hint. phoneTip must still
    /// exist here, because it is nulled only once shaking passes 20%.
    /// </summary>
    public IEnumerator HideCandys()
    {
        yield return new WaitForEndOfFrame();

        candys.DOLocalMoveX(600f, 0.5f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        mixTool.DOLocalMoveX(0, 0.5f).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);

        yield return new WaitForSeconds(1);
        m_enableMove = true;

        proBar.gameObject.SetActive(true);

        phoneTip.localScale = Vector3.one;
        phoneTip.GetComponent<Animator>().Play("phoneTip");
    }

    /// <summary>
    /// tool is the dragged mixer and currentCollider is the coffee cup it hit. The mixer's coffee
    /// fades out over 1.5 s while the cup's fades in over 2 s, then the mixer leaves, milk fades
    /// in, and after 2 s the cup slides to x 0.
    /// </summary>
    public void OnHoverCoffeeCup(CollisionTriggerTool tool)
    {
        var trans = tool.GetComponent<Transform>();

        var mixTrans = tool.currentCollider.GetComponent<Transform>();

        tool.SetDragEnable(false);
        var seq = DOTween.Sequence();

        seq.Append(trans.DOLocalMove(new Vector3(16, 89), 0.5f));

        seq.Append(trans.DOLocalRotate(new Vector3(0, 0, 100f),
                                         0.5f));
        seq.AppendCallback(() =>
        {
            coffeeParticle.gameObject.SetActive(true);
            coffeeParticle.Play();

            coffee.DOFade(1, 2f);
            mixTool.Find("image/part1/coffee").GetComponent<Image>().DOFade(0, 1.5f);
            AudioManager.Instance.PlaySoundEffect("effect/milk");
        });

        seq.AppendInterval(1.5f);
        seq.Append(trans.DOLocalRotate(Vector3.one, 0.5f));

        seq.Append(trans.DOLocalMoveX(600, 0.5f).OnPlay(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        }));

        seq.AppendCallback(() =>
        {
            milk.DOFade(1, 2f);

            CoffeePageManager.Instance.togetherParticle.transform.position = milk.transform.position;
            CoffeePageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        });
        seq.AppendInterval(2);


        seq.Append(mixTrans.DOLocalMoveX(0, 0.5f).OnPlay(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        }));
        seq.Play().OnComplete(() =>
        {
            // The block layer shown here is removed in Complete just before Close.
            BlockLayer.Show("BlockLayer2");
            StartCoroutine(Complete());

            CoffeePageManager.Instance.togetherParticle.transform.position = new Vector3(0.21f, -1.23f, 0);
            CoffeePageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
        });
    }

    /// <summary>
    /// Tool4Complete is added to onCloseEvent before Close() is called, so it is in place when the
    /// popup closes after the 0.5 s and 2 s pauses.
    /// </summary>
    IEnumerator Complete()
    {
        onCloseEvent.AddListener((() =>
        {
            CoffeePageManager.Instance.viewController.Tool4Complete();
        }));

        yield return new WaitForSeconds(0.5f);

        CoffeePageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
        CoffeePageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
        yield return new WaitForSeconds(2f);

        BlockLayer.Remove(0f);
        Close();
    }

    /// <summary>
    /// Stops the shake sound too, since closing mid-shake would otherwise leave it playing.
    /// </summary>
    public void OnClose()
    {
        AudioManager.Instance.StopSoundEffect("effect/Shake water bottle");
        Close();
    }
}
