/*
 * Keeps per-team lists and counts of the entities inside a hallway. While a team has anyone
 * inside, it lights the red channel for SIDE_A or the blue channel for SIDE_B. It changes
 * SimpleBot speed on entry and resets it on exit. Start must run before any notification, because
 * it creates the only counter keys, SIDE_A and SIDE_B.
 */
using UnityEngine;
using System.Collections.Generic;

public class HallwayZone : MonoBehaviour {
    public bool fastField;
    public bool slowField;
    public Room roomA;
    public Room roomB;

    // unique identification for each hallway
    public int id;

    public Dictionary<Team, int> entityCounters_ = new Dictionary<Team, int>();
    public List<Entity> entityListTeamA = new List<Entity>();
    public List<Entity> entityListTeamB = new List<Entity>();
    /// <summary>
    /// Shared by all hallways; each Start takes the next value, so ids run 0, 1, 2 in Start order.
    /// </summary>
    static int idCount = 0;

    // Use this for initialization
    void Start() {
        entityCounters_[Team.SIDE_A] = 0;
        entityCounters_[Team.SIDE_B] = 0;

        id = idCount++;
    }

    // Update is called once per frame
    void Update()
    {
	
	}

    void ApplyZoneEffects(Entity entity) {
        SimpleBot bot = entity.GetComponent<SimpleBot>();
        
        if (bot) {
            // If both flags are set, both scalings are applied, slow first.
            if (slowField) {
                bot.ScaleVelocity(.5f);
            }

            if (fastField) {
                bot.ScaleVelocity(2.0f);
            }
        }
    }

    void NegateZoneEffects(Entity entity) {
        SimpleBot bot = entity.GetComponent<SimpleBot>();

        if (bot) {
            bot.ResetVelocity();
        }
    }

    public void NotifyEntityEntered(Entity entity) {
        Team team = entity.team_;
        if (team == Team.SIDE_A) {
            entityListTeamA.Add(entity);
        }
        else {
            entityListTeamB.Add(entity);
        }
        // Brightens only on a team's first arrival: the counter goes from 0 to 1 and the channel
        // goes to 0.5.
        if (entityCounters_[team] <= 0) {
            SetHallwayLight(team, 0.5f);
        }
        entityCounters_[team]++;
        ApplyZoneEffects(entity);
    }

    public void NotifyEntityExited(Entity entity) {
        Team team = entity.team_;
        // remove this entity from list
        if (team == Team.SIDE_A) {
            entityListTeamA.Remove(entity);
        }
        else {
            entityListTeamB.Remove(entity);
        }
        entityCounters_[team]--;
        // With two of a team inside, one exit leaves 1 and the channel stays at 0.5; only the last
        // exit dims it to 0.125.
        if (entityCounters_[team] <= 0) {
            SetHallwayLight(team, 0.125f);
        }
        NegateZoneEffects(entity);
    }

    void SetHallwayLight(Team team, float lightValue) {
        // Copies the light's color so only that team's channel changes and the other keeps its
        // value.
        Color newLightColor = light.color;
        if (team == Team.SIDE_A) {
            newLightColor.r = lightValue;
            light.color = newLightColor;
        } else if (team == Team.SIDE_B) {
            newLightColor.b = lightValue;
            light.color = newLightColor;
        }
    }
}
