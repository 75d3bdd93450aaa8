/*
 * Holds a spawn-token count and a target percentage for each room of the player's team, and once a
 * second pushes them to that team's controller as spawn and target distributions. Start finds the
 * scene objects, picks the controller whose team matches the player team, adds one entry per room,
 * and gives the first controlled room all of the target and one token. SetSpawn, SetTarget and
 * ClearTokens edit entries; RebalanceDistribution, driven by LateUpdate, turns tokens into whole
 * percentages and forwards both values.
 */
using System.Collections.Generic;
using UnityEngine;

public class StrategyGameData : MonoBehaviour
{
    public BotTeamController teamController;
    public RoomSystem roomSystem;
    public CommandList commandList;
    public int totalBots;
    public float waveSpawnRate;
    public float waveTimer;
    public AudioClip setSpawnSound;
    AudioSource audioSource;

    float distTimer;
    /// <summary>
    /// distTimer starts at 0, so the first rebalance runs on the first LateUpdate and then every
    /// second.
    /// </summary>
    float distributionUpdatePeriod = 1f;

    public class RoomTokens
    {
        public int spawnTokens;
        public int spawnPercent;
        public float targetPercent;
    }
    public List<RoomTokens> roomTokenList = new List<RoomTokens>();
    
    // Use this for initialization
    void Start()
    {
        GameData data = FindObjectOfType(typeof(GameData)) as GameData;
        roomSystem = FindObjectOfType(typeof(RoomSystem)) as RoomSystem;
        commandList = FindObjectOfType(typeof(CommandList)) as CommandList;

        BotTeamController[] teamControllers = FindObjectsOfType(typeof(BotTeamController)) as BotTeamController[];
        foreach (BotTeamController controller in teamControllers)
        {
            if (controller.team_ == data.playerTeam)
            {
                teamController = controller;
            }
        }

        for (int q = 0; q < roomSystem.GetRoomCount(); q++)
        {
            roomTokenList.Add(new RoomTokens());
        }
        // The list is indexed by room ID, and this assumes the player team controls at least one
        // room at start.
        roomTokenList[roomSystem.GetControlledRooms(teamController.team_)[0].GetRoomID()].targetPercent = 100.0f;
        roomTokenList[roomSystem.GetControlledRooms(teamController.team_)[0].GetRoomID()].spawnTokens = 1;
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        waveSpawnRate = teamController.botsPerWave_;
        waveTimer = commandList.turnTimer;
        totalBots = teamController.botSupply_;
    }

    void LateUpdate()
    {
        distTimer -= Time.deltaTime;
        if (distTimer <= 0)
        {
            distTimer = distributionUpdatePeriod;
            RebalanceDistribution();
        }
    }

    public void RebalanceDistribution()
    {
        teamController.ClearDistributions();
        int totalTokens = 0;
        float totalTargetPercent = 0;

        foreach (RoomTokens tokens in roomTokenList)
        {
            totalTokens += tokens.spawnTokens;
            totalTargetPercent += tokens.targetPercent;
        }
        for (int q = 0; q < roomTokenList.Count; q++)
        {
            // Integer truncation means the parts may not total 100: three rooms with one token
            // each get 33 each, 99 in all.
            roomTokenList[q].spawnPercent = totalTokens != 0 ? (int)((float)roomTokenList[q].spawnTokens / totalTokens * 100.0f) : 0;
            // With no tokens or no targets the call is skipped, so that distribution stays as
            // cleared above.
            if (totalTokens != 0)
            {
                teamController.AlterSpawnDistribution(q, roomTokenList[q].spawnPercent);
            }
            if (totalTargetPercent > 0)
            {
                teamController.AlterTargetDistribution(q, (int)roomTokenList[q].targetPercent);
            }
        }
    }
    /// <summary>
    /// The removed target share is not handed to other rooms, so targets can then total less than
    /// before.
    /// </summary>
    public void ClearTokens(int id)
    {
        roomTokenList[id].spawnTokens = 0;
        roomTokenList[id].targetPercent = 0.0f;
    }

    public void SetSpawn(int id)
    {
        // Toggles between 0 and 1, so this keeps a room at no more than one token.
        roomTokenList[id].spawnTokens = roomTokenList[id].spawnTokens > 0 ? 0 : 1;
        audioSource.PlayOneShot(setSpawnSound);
    }

    public void SetTarget(int id, float amount)
    {
        float changeInAmount = amount - roomTokenList[id].targetPercent;
        roomTokenList[id].targetPercent = amount;
        float totalTargetPercent = 0;

        foreach (RoomTokens tokens in roomTokenList)
        {
            totalTargetPercent += tokens.targetPercent;
        }

        float totalMinusNewAmount = totalTargetPercent - amount;
        for (int q = 0; q < roomTokenList.Count; q++)
        {
            if (id == q)
                continue;

            if (totalMinusNewAmount <= 0)
            {
                roomTokenList[q].targetPercent = 0;
            }
            else
            {
                // Others shrink in proportion, keeping the overall total: rooms at 50/50, set room
                // 0 to 80, change 30, room 1 becomes 50 - 50/50*30 = 20.
                roomTokenList[q].targetPercent -= roomTokenList[q].targetPercent / totalMinusNewAmount * changeInAmount;
            }
            // Clears tiny or negative leftovers from the subtraction.
            if (roomTokenList[q].targetPercent < .01f)
            {
                roomTokenList[q].targetPercent = 0;
            }
        }
        // When no other room holds a target, the edited room takes the full 100.
        if (totalMinusNewAmount <= 0)
        {
            roomTokenList[id].targetPercent = 100;
        }
    }

    /// <summary>
    /// Reflects the last rebalance, so it can trail token changes by up to a second.
    /// </summary>
    public int GetSpawnPercent(int id)
    {
        return roomTokenList[id].spawnPercent;
    }
    public float GetTargetPercent(int id)
    {
        return roomTokenList[id].targetPercent;
    }
}
