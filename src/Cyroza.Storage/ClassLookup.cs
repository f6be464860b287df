/*
 * Counts, per class ID, how many search categories currently select a class, and keeps a
 * caller-supplied table of the classes whose count has reached the threshold. Callers raise or
 * lower a class's count with incClass and decClass as category selections are switched on or off,
 * and remClass drops a class outright. All three methods write into the passed Hashtable keyed by
 * CLASS_ID. ClassTriplet holds the class, one flag per category and the running count.
 */
namespace Cyroza.Storage {
    using System;
    using Cyroza.Middleware;
    using System.Collections;

    public class ClassLookup {
        // Hashtable:
        // Key: classID, Val: arraylist initial, array list arrays
        // Rows available through numBtns

        // Hash<String, Pair<Classes, count>>
        private Hashtable potentials;
        private int threshhold;
        private int numCats;

        public ClassLookup(int threshhold, int numCats) {
            this.threshhold = threshhold;
            this.numCats = numCats;
            potentials = new Hashtable();
        }

        /// <summary>
        /// The count rises on every call, even when catID is already flagged, so each incClass
        /// needs exactly one matching decClass for the same category.
        /// </summary>
        public void incClass(Classes item, int catID, ref Hashtable allMatched) {
            if (!potentials.ContainsKey(item.generalInfo.CLASS_ID)) {
                // Triplet: item, semiCats (if set), count
                potentials.Add(item.generalInfo.CLASS_ID,
                    new ClassTriplet(item, new bool[this.numCats], 0));
            }
            ((ClassTriplet)potentials[item.generalInfo.CLASS_ID]).flags[catID] = true;
            ((ClassTriplet)potentials[item.generalInfo.CLASS_ID]).count++;
            // Example with threshhold 2: a call for category 0 gives count 1 and no match, and a
            // later call for category 3 gives count 2 and adds the class.
            if (((ClassTriplet)potentials[item.generalInfo.CLASS_ID]).count >= threshhold) allMatched[item.generalInfo.CLASS_ID] = item;
        }

        /// <summary>
        /// Expects an entry created by an earlier incClass; falling below the threshold removes the
        /// match, and reaching zero discards the entry.
        /// </summary>
        public void decClass(Classes item, int catID, ref Hashtable allMatched) {
            ((ClassTriplet)potentials[item.generalInfo.CLASS_ID]).flags[catID] = false;
            ((ClassTriplet)potentials[item.generalInfo.CLASS_ID]).count--;
            if (((ClassTriplet)potentials[item.generalInfo.CLASS_ID]).count < threshhold) allMatched.Remove(item.generalInfo.CLASS_ID);
            if (((ClassTriplet)potentials[item.generalInfo.CLASS_ID]).count == 0) potentials.Remove(item.generalInfo.CLASS_ID);
        }

        public void remClass(Classes item, ref Hashtable allMatched) {
            // since the remClass takes place at a class level, we can just remove all evidence
            // of the class (it's removed from db)
            if (potentials.ContainsKey(item.generalInfo.CLASS_ID)) potentials.Remove(item.generalInfo.CLASS_ID);
            if (allMatched.ContainsKey(item.generalInfo.CLASS_ID)) allMatched.Remove(item.generalInfo.CLASS_ID);
        }
    }

    public class ClassTriplet {
        private Classes class_i;
        public Classes classObj { get { return class_i; } set { class_i = value; } }

        private bool[] flags_i;
        public bool[] flags { get { return flags_i; } set { flags_i = value; } }

        private int count_i;
        public int count { get { return count_i; } set { count_i = value; } }

        public ClassTriplet(Classes classObj, bool[] flags, int count) {
            class_i = classObj;
            flags_i = flags;
            count_i = count;
        }
    }
}
