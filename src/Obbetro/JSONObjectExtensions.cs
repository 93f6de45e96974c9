namespace Obbetro
{
    using System.Collections.Generic;

    public static class JSONObjectExtensions
    {
        /// <summary>
        /// Writes the map as a nested JSON object under name, with each int stored as a number
        /// through a lossless conversion to double. An empty map gives an empty object, and obj is
        /// returned so calls can be chained.
        /// </summary>
        public static JSONObject AddDictionary(this JSONObject obj, string name, Dictionary<string, int> data)
        {
            // convert dictionary to standard dictionary and build a JSONObject out of it 
            Dictionary<string, JSONObject> newDictionary = new Dictionary<string, JSONObject>();
            foreach (KeyValuePair<string, int> entry in data)
            {
                newDictionary[entry.Key.ToString()] = new JSONObject(entry.Value);
            }

            JSONObject jsonObjectValue = new JSONObject(newDictionary);

            // call the field and return
            obj.AddField(name, jsonObjectValue);
            return obj; // handy

        }

        /// <summary>
        /// Writes the strings as a JSON array under name, keeping their order, with each element
        /// built directly as a STRING-type object. An empty list gives an empty array, and obj is
        /// returned for chaining.
        /// </summary>
        public static JSONObject AddList(this JSONObject obj, string name, List<string> data)
        {
            // convert list to an array of string objects and build a JSONObject out of it 
            JSONObject[] newList = new JSONObject[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                JSONObject stringObject = new JSONObject();
                stringObject.type = JSONObject.Type.STRING;
                stringObject.str = data[i];

                // fill the list
                newList[i] = stringObject;
            }

            JSONObject jsonObjectValue = new JSONObject(newList);

            // call the field and return
            obj.AddField(name, jsonObjectValue);
            return obj; // handy

        }
    }
}
