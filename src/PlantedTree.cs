/*
 * Plain record of a planted tree: its name, type, outfit slots, forest ID, letter and two
 * timestamps.
 */
using UnityEngine;
using System;
public class PlantedTree {

    public string name;
    public TreeType type;
    public string head;
    public string face;
    public string neck;
    public string body;
    public string front;
    public string back;
    public string forestID;
    public string letter;
    public DateTime dob;
    public DateTime dop;

}
