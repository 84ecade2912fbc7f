/*
 * Runs the runner character each frame. It reads keyboard, tap and tilt input, builds a
 * local-space velocity in moveDirection, and moves the body through the CharacterController with
 * gravity, forward acceleration and a slowly growing speed cap. Hitting a wall or entering the end
 * tile marks the player dead, writes distance, score, high score and a six-place ranking to
 * PlayerPrefs, then runs a short end timer before calling GameOver and ShowAd. Enemy contacts push
 * the enemy by writing its timeCollision and moveDirectionHit fields, the same pair this class
 * adds to its own velocity while its timer is positive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PlayerController : MonoBehaviour
{
    private CharacterController controller;
    private Animator animator;
    public GoogleAnalyticsV3 googleAnalytics;
    public CameraController cameraCtl;
    public GameConroller gameCtl;
    public GameObject cameraOb;
    public ResultController resultCtl;
    public GameObject hitTip;
    public GameObject stage;
    public StageGenerator sgGene;
    //移動、ジャンプ速度定義
    public float gravity;
    public float speedZ;
    public float speedZPlus;
    public float speedJump;
    public float accelerationZ;
    //Jump回数
    public int countJump;
    //Jump中はgrid判定しない
    public bool isJump;
    //垂直方向の移動速度
    public float lastMoveY;
    public float lastFlatY;
    //死亡判定
    public bool isDead;
    /// <summary>
    /// Set by Jump when a press lands 0.18–0.23 s after the previous jump while the allowance in
    /// isConJumpAble remains; only then is a jump beyond the second one allowed.
    /// </summary>
    public bool isJumpWait;
    //ジャンプのタイマー
    private float timerJump;
    /// <summary>
    /// Allowance of mistimed presses in the air; each miss subtracts one, and at zero the timing
    /// window is no longer checked. Start and every first or second jump set it back to 4.
    /// </summary>
    private int isConJumpAble;
    //ジャンプのフラグ
    public bool isClickJump;
    //死亡から終了まで
    private float timerEnd;
    //timeDelta
    private float timeDelta;
    //追加的x軸 
    private float lastMoveDX;
    /// <summary>
    /// While this counts down and stays at or above zero, Update adds moveDirectionHit to the
    /// velocity.
    /// </summary>
    public float timeCollision;
    public float weight;
    private bool isRecordOne;
    private bool firstSoundStart;
    public GameObject soundOb;
    public SoundController soundCtl;
    //Hitリストに加えて削除する
    private List<GameObject> hitList = new List<GameObject>();
    //ランクを記録する
    private List<int> rankScore = new List<int>();
    //速度方向ベクトル
    public Vector3 moveDirection = Vector3.zero;
    public Vector3 moveDirectionHit = Vector3.zero;
    //段差とx軸
    public List<float> flatYList = new List<float>();
    public List<float> flatXList = new List<float>();
    //敵接触だ―メージカウント
    [SerializeField] private int damageNum;
    [SerializeField] private float maxHP = 100f;
    private float HP = 100;
    [SerializeField] private float damageBloodAmount = 6f;
    [SerializeField] private float maxBloodIndication = 0.1f;
    private static Dictionary<string, int> am;
    //死亡したっか
    public bool IsDead()
    {
        return isDead;
    }
    //現在のポジション
    public Vector3 PresentPosion()
    {
        return new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
    }
    // 初期化処理
    void Start()
    {
        //キャラコントローラー
        controller = GetComponent<CharacterController>();
        //アニメーションコントローラー
        animator = GetComponent<Animator>();
        //走る
        animator.SetTrigger("run");
        //段差リストの初期化
        flatYList.Add(0);
        flatYList.Add(0);
        //座標リストの初期化
        flatXList.Add(0);
        flatXList.Add(0);
        //死亡判定を切る
        isDead = false;
        animator.SetBool("dead", false);
        //死亡して終了までのタイマーを設定する
        timerEnd = 0.11f;
        //ジャンプフラグ
        isClickJump = false;
        //記録したか
        isRecordOne = false;
        // Same allowance that Jump restores on a first or second jump.
        isConJumpAble = 4;
        //接触判定のタイマー
        timeCollision = 0;
        //bgm再生したか
        firstSoundStart = false;
        //カメラコントローラーを検索する
        cameraOb = GameObject.FindGameObjectWithTag("MainCamera");
        // FindGameObjectWithTag returns null when no object carries the tag, so the scene needs
        // objects tagged MainCamera, StageGene and SoundCtl.
        cameraCtl = cameraOb.GetComponent<CameraController>();
        //地面を取得する
        stage = GameObject.FindGameObjectWithTag("StageGene");
        sgGene = stage.GetComponent<StageGenerator>();
        //ハイスコアじゃない
        PlayerPrefs.SetInt("IsHighScore", 0);
        //終了タイルを標準に
        PlayerPrefs.SetInt("EndType", 0);

        //ゲームのスピード制御
        Time.timeScale = 1;
        //タイム
        timeDelta = Time.deltaTime;
        //加算のスピードを0に格納する
        speedZPlus = 0;

        // HP starts full, so the first Damage call divides by maxHP.
        HP = maxHP;

        soundOb = GameObject.FindGameObjectWithTag("SoundCtl");
        soundCtl = soundOb.GetComponent<SoundController>();
        googleAnalytics.LogScreen("Game Screen");
    }

    /// <summary>
    /// プレイヤーにダメージ反映
    /// </summary>
    public void Damage(int amount)
    {
        // Blood added is the damage relative to the remaining HP, capped at 1 per call; with
        // damageBloodAmount 6, amount 3 and HP 100 it adds 18/100 = 0.18.
        BleedBehavior.BloodAmount += Mathf.Clamp01(damageBloodAmount * amount / HP);
        HP -= amount;
        // Running out of HP refills it instead of ending the run; only walls and the end tile end
        // the run.
        if (HP <= 0)
        {
            HP = maxHP;
            Debug.Log("Player died, resetting HP");
        }
        // The blood floor rises linearly with lost HP: with maxHP 100 and HP 40 it is 0.1 × 60 /
        // 100 = 0.06.
        BleedBehavior.minBloodAmount = maxBloodIndication * (maxHP - HP) / maxHP;
    }

    // 更新処理
    void Update()
    {
        // The music and start sound fire on the first Update only.
        if (!firstSoundStart)
        {
            firstSoundStart = true;
            soundCtl.PlayBgm("bgm");
            soundCtl.PlaySe("gamestart");
        }

        //ゲームのスピード制御
        timeDelta = gameCtl.timePlayer;
        //ジャンプタイマー
        timerJump += timeDelta;

        //ゲームのスピード制御
        speedZPlus += 0.001f;
        // The bonus grows by 0.001 per frame, not per second, and reaches the 2.7 cap after 2700
        // frames, so speedZ tops out at 5.7.
        if (speedZPlus > 2.7f)
        {
            speedZPlus = 2.7f;
        }

        //プレイヤー死亡判定
        if (isDead)
        {
            // Starting from 0, the seven calls deal 1+2+…+7 = 28 damage. The early return stops
            // all movement. Once timerEnd (0.11 s) goes negative, GameOver and ShowAd are called
            // again on every later frame.
            if (damageNum < 7)
            {
                damageNum++;
                Damage(damageNum);
            }

            //やっと終了シーンまで
            timerEnd -= timeDelta;
            if (timerEnd < 0)
            {
                gameCtl.GameOver();
                resultCtl.ShowAd();
            }
            return;
        }
        //地面に立つとき
        if (controller.isGrounded)
        {
            //ジャンプ回数リセット
            countJump = 0;
            //立って地に伏せる
            this.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
            //ジャンプ中から落下中
            if (isJump)
            {
                //着地
                soundCtl.PlaySe("landing");

                //下方移動速度条件で移動速度を設定する
                if (lastMoveY < -20f)
                {
                    // A harder landing gives a higher rebound and a stronger pitch, overriding the
                    // 10° grounded tilt; for example, lastMoveY of -18 falls in the second branch,
                    // giving y = 4 and -14°.
                    moveDirection.y = 7;
                    //落下中回転
                    this.transform.rotation = Quaternion.Euler(new Vector3(-18, 0, 0));
                }
                else if (lastMoveY < -15)
                {
                    moveDirection.y = 4;
                    this.transform.rotation = Quaternion.Euler(new Vector3(-14, 0, 0));
                }
                else if (lastMoveY < -12)
                {
                    moveDirection.y = 3;
                    this.transform.rotation = Quaternion.Euler(new Vector3(-10, 0, 0));
                }
                else
                {
                    moveDirection.y = 2;
                    this.transform.rotation = Quaternion.Euler(new Vector3(-6, 0, 0));
                }

                //アニメーション反映
                animator.SetTrigger("land");
                //再びジャンプ制御
                isJump = false;
                //走るモーションに戻す
                animator.SetBool("jump", false);
            }
        }
        //ジャンプ動作(キーボード)
        if (Input.GetKeyDown(KeyCode.Space) || isClickJump)
        {
            // isClickJump is set by ClickJump from outside and cleared inside Jump, so each tap is
            // handled once.
            Jump();
        }
        //横座標
        float x = moveDirection.x * 0.5f + Input.acceleration.x * 170f * Time.deltaTime;
        // The previous x velocity halves every frame before tilt is added, so it settles instead
        // of building up; previous 2, tilt 0.3 at 1/60 s gives 1 + 0.3×170/60 = 1.85.
        moveDirection.x = x;

        // Move sounds play only on the ground and only when neither move clip is already playing.
        // Tilt above 0.8 picks move2, above 0.2 picks move1, and smaller tilt plays nothing.
        if (Math.Abs(Input.acceleration.x) > 0 && controller.isGrounded)
        {
            if (Math.Abs(Input.acceleration.x) > 0.8f)
            {
                if (!soundCtl.moveSound1.isPlaying && !soundCtl.moveSound2.isPlaying)
                {
                    soundCtl.PlaySe("move2");
                }
            }
            else if (Math.Abs(Input.acceleration.x) > 0.2f)
            {
                if (!soundCtl.moveSound1.isPlaying && !soundCtl.moveSound2.isPlaying)
                {
                    soundCtl.PlaySe("move1");
                }
            }
        }
        //前方へ移動するプレイヤー速度
        float z = moveDirection.z + accelerationZ * timeDelta;
        // The cap used here is the speedZ set at the end of the previous Update.
        moveDirection.z = Mathf.Clamp(z, 0, speedZ);
        //下方へ移動する（重力）
        moveDirection.y -= gravity * timeDelta;
        //垂直方向移動の速度を記録して状態判定の条件に使用する
        lastMoveY = moveDirection.y;

        //接触判定
        timeCollision -= timeDelta;
        // The push is added into the stored velocity, so it outlasts the timer until gravity, the
        // x halving and the z clamp wear it down.
        if (timeCollision >= 0)
        {
            moveDirection.x += moveDirectionHit.x;
            moveDirection.y += moveDirectionHit.y;
            moveDirection.z += moveDirectionHit.z;
        }

        //プレイヤー移動速度
        Vector3 globalDirection = transform.TransformDirection(moveDirection);
        //キャラ移動する
        controller.Move(globalDirection * timeDelta);
        // Zeroing y after a grounded Move stops gravity from piling up while standing; lastMoveY
        // already keeps the pre-Move value for the next landing check.
        if (controller.isGrounded)
        {
            moveDirection.y = 0;
        }

        //死亡フラグがない
        if (!isDead)
        {
            //前進ゼロの時走らない
            animator.SetBool("run", moveDirection.z > 0f);
        }
        //重力(固定)
        gravity = 32f;
        //移動速度を再調整する
        speedZ = 3f + speedZPlus;
    }
    //ジャンプ
    public void ClickJump()
    {
        //クリックジャンプ
        this.isClickJump = true;
    }
    /// <summary>
    /// Presses with countJump at 0 or 1 give a normal jump with sound jump1 or jump2. After that, a
    /// press jumps only if it falls inside the 0.18–0.23 s window, and then goes speedJump + 1.5
    /// higher. Every jump resets timerJump, so well-timed presses can keep chaining.
    /// </summary>
    public void Jump()
    {
        this.isClickJump = false;

        //死亡処理
        if (this.IsDead() == true)
        {
            return;
        }
        isJumpWait = false;
        // The window check also runs when countJump is 1, but any miss charged there is undone
        // because that press refills the allowance to 4 below.
        if (isJump && !isDead && countJump >= 1 && isConJumpAble > 0)
        {
            //Jumpだったら実行する
            //1回目のJumpで1回までJumpできるときはfalseを継続する
            if (timerJump > 0.18f && timerJump <= 0.23f)
            {
                isJumpWait = true;
            }
            else
            {
                isConJumpAble -= 1;
            }
        }
        //まず1回めのジャンプ
        if (countJump < 2)
        {
            isConJumpAble = 4;
            if (countJump == 0)
            {
                soundCtl.PlaySe("jump1");
            }
            else
            {
                soundCtl.PlaySe("jump2");
            }
            //Jump制御
            isJump = true;
            //タイマーをリセット
            timerJump = 0f;
            //Jumpの高さ
            moveDirection.y = speedJump;
            //一回目のJumpは首を縦方向軽く30度で
            this.transform.rotation = Quaternion.Euler(new Vector3(-34, 0, 0));
            //Jump中は走るモーションを一時停止
            animator.SetBool("jump", true);
            //Jump回数を増やす
            countJump++;
        }
        //2回目のJump
        else if (isJumpWait)
        {
            soundCtl.PlaySe("jump3");
            //Jump制御
            isJump = true;
            //タイマーをリセット
            timerJump = 0f;
            //Jumpの高さ
            moveDirection.y = speedJump + 1.5f;
            //一回目のJumpは首を縦方向軽く30度で
            this.transform.rotation = Quaternion.Euler(new Vector3(-34, 0, 0));
            //Jump中は走るモーションを一時停止
            animator.SetBool("jump", true);
            //Jump回数を増やす
            countJump++;
        }
    }
    //ジャンプ(フリー)
    public void JumpFree()
    {
        // Launches with a fixed 10 upward and raises speedZ to 7 without touching countJump;
        // Update sets speedZ back to 3 + speedZPlus at its end.
        this.isClickJump = false;
        soundCtl.PlaySe("jump3");
        //Jump制御
        isJump = true;
        //タイマーをリセット
        timerJump = 0f;
        //Jumpの高さ
        moveDirection.y = 10f;
        speedZ = 7f;
        //一回目のJumpは首を縦方向軽く30度で
        this.transform.rotation = Quaternion.Euler(new Vector3(-34, 0, 0));
        //Jump中は走るモーションを一時停止
        animator.SetBool("jump", true);
    }
    //ジャンプ(スタンプ)
    public void JumpFreeStamp()
    {
        // Same steps and values as JumpFree.
        this.isClickJump = false;
        soundCtl.PlaySe("jump3");
        //Jump制御
        isJump = true;
        //タイマーをリセット
        timerJump = 0f;
        //Jumpの高さ
        moveDirection.y = 10f;
        speedZ = 7f;
        //一回目のJumpは首を縦方向軽く30度で
        this.transform.rotation = Quaternion.Euler(new Vector3(-34, 0, 0));
        //Jump中は走るモーションを一時停止
        animator.SetBool("jump", true);
    }
    //コリジョン判定(ユニティの当たり判定で)
    //CharacterControllerにあります
    void OnControllerColliderHit(ControllerColliderHit hit)
    {   //死亡していたら処理しない
        // This fires during controller.Move; the early return keeps a wall death from being
        // recorded twice.
        if (this.IsDead() == true)
        {
            return;
        }
        //壁に激突
        if (hit.gameObject.tag == "Wall" || hit.gameObject.tag == "WallNoJump")
        {
            //死亡アニメーション強制再生
            animator.Play("death");
            isDead = true;
            animator.SetBool("dead", true);

            //激突音再生
            soundCtl.StopSeAll();
            soundCtl.PlaySe("dead0");
            //Tipエフェクト表示
            hitAnimation(this.transform.position.x, this.transform.position.y, this.transform.position.z);
            cameraCtl.isPlayerDead = true;
            //記録する
            PlayerPrefs.SetInt("EndType", 1);
            RecordDistance();
        }
        //敵移動
        if (hit.gameObject.tag == "Enemy")
        {
            Transform enemy = hit.collider.transform;
            EnemyController eCtl = enemy.GetComponent<EnemyController>();

            // Push strength by enemy weight is 10, or 15 for weight 1 and 7 for weight 3. For
            // example, a move direction x of 0.5 against weight 1 gives 7.5.
            float pushSpeed = 10;
            if (eCtl.weight == 1)
            {
                pushSpeed = 15;
            }
            else if (eCtl.weight == 3)
            {
                pushSpeed = 7;
            }
            eCtl.timeCollision = 0.08f;
            eCtl.moveDirectionHit.x = hit.moveDirection.x * pushSpeed;

            // A move direction that is almost straight up or down, such as landing on top,
            // triggers the enemy's stamp jump instead of a y/z push.
            if (Mathf.Abs(hit.moveDirection.y) > 0.99f)
            {
                eCtl.JumpFreeStamp();
                soundCtl.PlaySe("collose");
            }
            else
            {
                eCtl.moveDirectionHit.y = hit.moveDirection.y * pushSpeed;
                eCtl.moveDirectionHit.z = hit.moveDirection.z * pushSpeed;
            }
        }

        //階段判定
        if (hit.gameObject.tag == "Stage")
        {
            flatYList.Add(hit.gameObject.transform.position.y);
            flatYList.RemoveAt(0);

            flatXList.Add(hit.gameObject.transform.position.x);
            flatXList.RemoveAt(0);
        }
    }
    /// <summary>
    /// Removing the oldest entry first keeps hitList at one reference at most; the effect spawns
    /// 0.6 above the given position.
    /// </summary>
    private void hitAnimation(float charX, float charY, float charZ)
    {
        //リストから古いTipsを削除する
        if (hitList.Count > 0)
        {
            hitList.RemoveAt(0);
        }
        //Tipsを生成して登録する
        GameObject tipPar = (GameObject)Instantiate(hitTip,
                            new Vector3(charX, charY + 0.6f, charZ), Quaternion.identity);
        hitList.Add(tipPar);
    }
    //トリガー判定
    void OnTriggerEnter(Collider col)
    {
        // Reaching the end tile counts as dead with EndType 2, so Update runs the same end timer
        // and result hand-off as a crash.
        switch (col.gameObject.tag)
        {
            //終了タイルまでいくと
            case "StageEnd":
                //死亡判定
                isDead = true;
                //開始しない
                cameraCtl.isPlayerDead = true;
                //記録する
                PlayerPrefs.SetInt("EndType", 2);
                soundCtl.PlaySe("gameover");
                RecordDistance();
                break;
        }
    }
    //トリガー判定中
    void OnTriggerStay(Collider col)
    {
    }

    /// <summary>
    /// 距離記録
    /// </summary>
    private void RecordDistance()
    {
        gameCtl.gameOver = true;
        // PresentScore is written before RecordRank, which reads it back from PlayerPrefs, so this
        // order must stay.
        int presentScore = gameCtl.ScoreSum();
        //ハイスコアの場合
        if (PlayerPrefs.GetInt("Score") < presentScore)
        {
            PlayerPrefs.SetInt("Score", presentScore);
            PlayerPrefs.SetInt("IsHighScore", 1);
        }
        //今回の距離とスコアを記録する
        PlayerPrefs.SetInt("PresentDistance", gameCtl.distance);
        PlayerPrefs.SetInt("PresentScore", presentScore);
        //累計距離を記録する
        PlayerPrefs.SetInt("TotalDistance", PlayerPrefs.GetInt("TotalDistance") + gameCtl.distance);
        RecordRank();
        PlayerPrefs.Save();
        stage.GetComponent<SaveController>().SaveData();

        // Rounded up to the next hundred: 250 is reported as "Distance_300".
        googleAnalytics.LogScreen("Distance_" + Mathf.Ceil(gameCtl.distance / 100f) * 100);
    }
    //ランク記録する
    private void RecordRank()
    {
        // isRecordOne lets only the first call in a scene touch the ranking.
        if (!isRecordOne)
        {
            isRecordOne = true;

            int score1 = PlayerPrefs.GetInt("rank1");
            int score2 = PlayerPrefs.GetInt("rank2");
            int score3 = PlayerPrefs.GetInt("rank3");
            int score4 = PlayerPrefs.GetInt("rank4");
            int score5 = PlayerPrefs.GetInt("rank5");
            int score6 = PlayerPrefs.GetInt("rank6");
            // Only a score above the sixth place enters the ranking. The top five plus the new
            // score are sorted in descending order and written back, dropping the old sixth:
            // 900,700,500,300,200,100 with 400 becomes 900,700,500,400,300,200.
            if (PlayerPrefs.GetInt("PresentScore") > score6)
            {
                //スコアを追加する
                rankScore.Add(score1);
                rankScore.Add(score2);
                rankScore.Add(score3);
                rankScore.Add(score4);
                rankScore.Add(score5);
                rankScore.Add(PlayerPrefs.GetInt("PresentScore"));
                //ランクを再計算する
                rankScore.Sort();
                rankScore.Reverse();
                //ランクを記録する
                PlayerPrefs.SetInt("rank1", rankScore[0]);
                PlayerPrefs.SetInt("rank2", rankScore[1]);
                PlayerPrefs.SetInt("rank3", rankScore[2]);
                PlayerPrefs.SetInt("rank4", rankScore[3]);
                PlayerPrefs.SetInt("rank5", rankScore[4]);
                PlayerPrefs.SetInt("rank6", rankScore[5]);
            }
        }
    }
}
