/*
 * Spawns, or on replay re-shows, one car with its player details, number plate and textures. Write
 * and Read share one fixed order: prefab, ids, spawn position and facing, the AI flag, five player
 * strings and four texture strings. Start first reuses a car that is cached or already present in
 * NetworkRigidbody.all or session.cars. When none exists, a multiplayer session builds it through
 * the createMultiplayer coroutine, which loads the prefab asynchronously and then decorates the
 * instance; otherwise an AI car is built synchronously from the AICars resources. A created car is
 * registered in session.cars so other actions can find it by CarId.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
public class CreateCarAction : GameAction {

    internal string Prefab;
    internal int PlayerId;
    internal int CarId;
    internal Vector3 Pos;
    internal Vector3 Forward;
    internal bool IsAI;
    internal string PlayerName;
    internal string Countery;
    internal string NP_Area;
    internal string NP_Code;
    internal string NP_Number;
    internal string BodyTexture;
    internal string HelmetTexture;
    internal string FlagTexture;
    internal string TextureInfo;
    internal NetworkRigidbody car;

    public CreateCarAction()
    {
        this.TypeId = (ushort)GameActionsId.CAR_CREATE;
    }

    
    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        GameSessionUtil.WriteString(w, Prefab);
        w.Write(PlayerId);
        w.Write(CarId);
        GameSessionUtil.Write(w, this.Pos);
        GameSessionUtil.Write(w, this.Forward);
        w.Write(this.IsAI);

        GameSessionUtil.WriteString( w, this.PlayerName );
        GameSessionUtil.WriteString( w, this.Countery );
        GameSessionUtil.WriteString( w, this.NP_Area );
        GameSessionUtil.WriteString( w, this.NP_Code );
        GameSessionUtil.WriteString( w, this.NP_Number );

        GameSessionUtil.WriteString( w, this.BodyTexture );
        GameSessionUtil.WriteString( w, this.HelmetTexture );
        GameSessionUtil.WriteString( w, this.FlagTexture );
        GameSessionUtil.WriteString( w, this.TextureInfo );

    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += "CarId : " + CarId + ", Prefab : " + Prefab;
        return s += Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        this.Prefab = r.ReadString();
        this.PlayerId = r.ReadInt32();
        this.CarId = r.ReadInt32();
        this.Pos = GameSessionUtil.ReadVector(r);
        this.Forward = GameSessionUtil.ReadVector(r);
        this.IsAI = r.ReadBoolean();

        this.PlayerName = r.ReadString();
        this.Countery = r.ReadString();
        this.NP_Area = r.ReadString();
        this.NP_Code = r.ReadString();
        this.NP_Number = r.ReadString();

        this.BodyTexture = r.ReadString();
        this.HelmetTexture = r.ReadString();
        this.FlagTexture = r.ReadString();
        this.TextureInfo = r.ReadString();
    }

    public override GameAction Copy()
    {
        return new CreateCarAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,
            Prefab = Prefab,
            PlayerId = PlayerId,
            CarId = CarId,
            Pos = Pos,
            Forward = Forward,
            IsAI = IsAI,

            PlayerName = PlayerName,
            Countery = Countery,
            NP_Area = NP_Area,
            NP_Code = NP_Code,
            NP_Number = NP_Number,
            BodyTexture = BodyTexture,
            HelmetTexture = HelmetTexture,
            FlagTexture = FlagTexture,
            TextureInfo = TextureInfo,
            car = car,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false) {
        Start(session, true);
        // TimeEnd is set to the clock at the moment of application, so later seeking sees the
        // action as ending there.
        this.TimeEnd = session.CurrentTime;
        yield break;
    }

    public override void Start(GameSession session, bool forward) {

        // A cached car means the action is being seeked: forward shows the car, teleports it to
        // its spawn pose and resets it; backward just hides it.
        if (this.car != null)
        {
            this.car.gameObject.SetActive(forward);
            if (forward)
            {
                FollowCone.NewCone(session.nextCone);
                this.car.Teleport(this.Pos, Quaternion.LookRotation(this.Forward));
                this.car.Reset(true);
            }
            return;
        }

        // An existing car with this CarId is adopted instead of spawning a second one.
        car = NetworkRigidbody.all.Find(x => x.sessionId == this.CarId);
        if (car != null)
        {

            return;
        }

        car = session.cars.Find(x => x.sessionId == this.CarId);
        if (car != null)
        {
            return;
        }

        if (session.gameLogicType == "multiplayer")
        {
            // Creation finishes frames later, so car stays null until the coroutine assigns it.
            session.StartCoroutine(createMultiplayer(session));
        }
        else
        {

            if (IsAI)
            {
                // AI prefabs load from the AICars folder by Prefab name; a missing prefab is
                // logged and no car is created, though the cone is still advanced below.
                GameObject prefab = (GameObject)Resources.Load("AICars/" + this.Prefab);
                if (prefab != null)
                {
                    GameObject go = (GameObject)GameObject.Instantiate(prefab);
                    go.transform.position = this.Pos;
                    go.transform.forward = this.Forward;

                    // DontGoThroughThings is removed from spawned cars, here and in
                    // createMultiplayer.
                    DontGoThroughThings dgtt = go.GetComponent<DontGoThroughThings>();
                    if (dgtt != null)
                    {
                        GameObject.DestroyObject(dgtt);
                    }


                    car = go.GetComponent<NetworkRigidbody>();
                    car.IsAI = true;
                    car.IsMine = true;
                    car.sessionId = this.CarId;
                    session.cars.Add(car);

                    if(car.ai)
                    {
                        // Spawned AI cars are marked as owned locally, and their AI's applyInput
                        // is turned off.
                        car.ai.applyInput = false;
                    }
                }
                else
                {
                    Debug.LogError("car model is not found " + this.Prefab);
                }
            }

            FollowCone.NewCone(session.nextCone);

            if(session.IsReplay && car != null)
            {
                // In replays the spawned car's rigidbody interpolation is turned off.
                car.rigidbody.interpolation = RigidbodyInterpolation.None;
            }
        }
    }
    IEnumerator createMultiplayer( GameSession session )
    {

        ResourceRequest req = Resources.LoadAsync(this.Prefab, typeof(GameObject));
        yield return req;

        GameObject prefab = req.asset as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Can not load " + this.Prefab);
            yield break;
        }

        // The viewID is set on the prefab before Instantiate and again on the instance; in replays
        // the instance's PhotonView is destroyed instead.
        prefab.GetPhotonView().viewID = CarId;
        GameObject go = GameObject.Instantiate(prefab, Pos, Quaternion.LookRotation(Forward)) as GameObject;

        if (session.IsReplay)
        {
            GameObject.Destroy(go.GetPhotonView());
        }
        else
        {
            go.GetPhotonView().viewID = CarId;
        }

        go.AddComponent<FlameCreator>();

        car = go.GetComponent<NetworkRigidbody>();
        car.sessionId = this.CarId;
        session.cars.Add(this.car);
        car.IsMine = false;

        // The car is parented under a scene object named "cars" when one exists, and any UIPanel
        // on it is removed.
        GameObject cars = GameObject.Find("cars");

        if (cars)
        {
            car.transform.parent = cars.transform;
        }

        UIPanel p = car.transform.GetComponent<UIPanel>();
        if (p)
        {
            GameObject.Destroy(p);
        }

        // attach red cone to car
        Transform coneTransform = car.transform.FindChild("cone");
        if (coneTransform != null)
        {
            coneTransform.gameObject.layer = LayerMask.NameToLayer("miniMap");
            // The material is cloned first so tinting it red changes only this car's cone, not the
            // shared material; the cone also moves to the miniMap layer.
            coneTransform.renderer.material = new Material(coneTransform.renderer.material);
            coneTransform.renderer.material.color = Color.red; 
        }

        // Name and country come from the recorded player strings; the plate uses the three NP
        // strings.
        car.name = PlayerName;
        car.country = Countery;

        if (NumbersPlatesPrefabs.instance)
        {
            NumbersPlatesPrefabs.instance.LinkToCar(go, NP_Area, NP_Code, NP_Number);
        }

        PrepareRacer prep = go.GetComponentInChildren<PrepareRacer>();
        if (prep)
        {
            // The second texture argument is always passed empty.
            prep.Init(BodyTexture, string.Empty, HelmetTexture, FlagTexture);
        }

        // TextureInfo holds name=index pairs separated by ';', each index selecting one
        // SetTextureFromPlayerPref among the instance's children: "a=0;b=2" calls doSet("a") on
        // the first and doSet("b") on the third. Empty segments are skipped, a segment that does
        // not split into exactly two parts on '=' is logged, and a non-numeric or out-of-range
        // index throws.
        if (!string.IsNullOrEmpty(TextureInfo))
        {
            string[] splits = TextureInfo.Split(';');
            if (splits != null)
            {
                SetTextureFromPlayerPref[] body_textures = go.GetComponentsInChildren<SetTextureFromPlayerPref>();
                for (int i = 0; i < splits.Length; i++)
                {
                    if (string.IsNullOrEmpty(splits[i]))
                    {
                        continue;
                    }

                    string[] texture_info = splits[i].Split('=');
                    if (texture_info.Length == 2)
                    {
                        string name = texture_info[0];
                        int index = int.Parse(texture_info[1]);
                        body_textures[index].doSet(name);
                    }
                    else
                    {
                        Debug.LogError("????");
                    }
                }
            }
        }

        DontGoThroughThings dgtt = go.GetComponent<DontGoThroughThings>();
        if (dgtt != null)
        {
            GameObject.DestroyObject(dgtt);
        }

        Transform infoBoard = car.transform.FindChild("InfoBoard");
        if (infoBoard != null)
        {
        }

        // Team ranks are refreshed only while a FootballGameController instance exists.
        if(FootballGameController.Instance != null)
        {
            session.updateTeamRank();
        }
    }
}
