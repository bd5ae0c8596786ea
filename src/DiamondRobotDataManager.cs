/*
 * Persists the equipped flag of each inventory item in PlayerPrefs under the key items, as
 * comma-separated id.flag pairs such as a.1,b.0.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondRobotDataManager : MonoBehaviour
{
    public List<InvItem> items;

    public void LoadItems()
    {
        if (PlayerPrefs.HasKey("items"))
        {
            string itemsSerialized = PlayerPrefs.GetString("items");

            string[] aux = itemsSerialized.Split(',');

            for (int i = 0; i < aux.Length; i++)
            {
                string[] components = aux[i].Split('.');

                string id = components[0];
                // Only the text 1 counts as equipped; anything else loads as not equipped.
                bool equipped = components[1].Equals("1") ? true : false;

                InvItem item = GetItemByID(id);
                item.equipped = equipped;
            }
        }
    }

    public void SaveItems()
    {
        string itemsString = string.Empty;
        int i = 0;
        foreach (InvItem item in items)
        {
            string equipped = item.equipped ? "1" : "0";
            itemsString += item.id + ".";
            itemsString += equipped;

            // Commas go between entries only, so an empty list saves an empty string.
            if (i < items.Count - 1)
            {
                itemsString += ",";
            }

            i++;
        }

        PlayerPrefs.SetString("items", itemsString);
    }

    public InvItem GetItemByID(string id)
    {
        // Returns the first item whose id matches, or null if none does.
        return items.Find(i => i.id.Equals(id));
    }
}
