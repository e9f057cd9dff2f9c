/*
 * Static entry point that hands a JSON string to JSONNode.Parse.
 */
using UnityEngine;

namespace SimpleJSON
{
    public static class JSON
    {
        // default parse
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
