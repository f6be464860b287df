namespace Cyroza.Middleware {

    using System;
    using System.Collections;
    using System.Text.RegularExpressions;
    using Gentle.Framework;
    using Cyroza.Database;

    public class WorkRecord {
        private string stcID;
        private string badgeID;

        private ArrayList unusedItems;

        private Hashtable currHomework_i;
        public Hashtable currHomework {
            get { return currHomework_i; }
            set { currHomework_i = value; }
        }

        #region search 'n match

        public static REQUIREMENTS getRequirementFromGUID(string guid) {
            string[] fieldNames = new string[] { "REQUIREMENT_ID" };
            string[] vals = new string[] { guid };
            return (REQUIREMENTS)Utility.searchForUnique("REQUIREMENTS", fieldNames, vals, true);
        }

        public static STUDENT_WORK generateSTUDENT_WORK() {
            // A new GUID becomes the record's id. The record starts active, and the caller must
            // fill in both references before persisting.
            STUDENT_WORK s = new STUDENT_WORK(Guid.NewGuid().ToString());
            s.IS_INACTIVE = Utility.serializeBoolean(false);
            s.STC_REF = "";
            s.REQUIREMENT_REF = "";
            return s;
        }

        /// <summary>
        /// Returns the fully qualified name of some REQUIREMENT.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static string getFullyQualifiedName(REQUIREMENTS item) {
            string retVal = "";
            REQUIREMENTS next = item;
            while (true) {
                // Letters are prepended while walking up the parents, so a chain "Q" -> "R" -> "H"
                // gives "QRH".
                retVal = next.REQ_LETTER + retVal;
                if (Utility.isVoid(next.PARENT_REQ_REF)) break;
                else next = getRequirementFromGUID(next.PARENT_REQ_REF);
            }
            return retVal;
        }


        public static string getFullyQualifiedName(string reqGUID) {
            string[] fieldNames = new string[] { "REQUIREMENT_ID" };
            string[] vals = new string[] { reqGUID };
            REQUIREMENTS req = (REQUIREMENTS)Utility.searchForUnique("REQUIREMENTS", fieldNames, vals, true);
            if (req != null) return getFullyQualifiedName(req);
            else return null;
        }

        public static REQUIREMENTS getRequirementFromFullyQualName(string reqFQName, BADGES reqBadge) {
            string[] fieldNames = new string[] { "BADGE_REF" };
            string[] vals = new string[] { reqBadge.BADGE_ID };
            foreach (REQUIREMENTS req in Utility.searchForMultiple("REQUIREMENTS", fieldNames, vals, true)) {
                // This is a linear scan, and each candidate costs a lookup for every ancestor. The
                // first exact, case-sensitive match wins, and it returns null if none match.
                if (getFullyQualifiedName(req).Equals(reqFQName)) return req;
            }
            return null;
        }
        #endregion

        #region badge requirements (helpers)
        public static ArrayList getBadgeRequirements(BADGES badge) {
            string[] fieldNames = new string[] { "BADGE_REF" };
            string[] vals = new string[] { badge.BADGE_ID };
            return (ArrayList)Utility.searchForMultiple("REQUIREMENTS", fieldNames, vals, true);
        }

        public static ArrayList getBadgeSubstantialRequirements(BADGES badge) {
            string[] fieldNames = new string[] { "BADGE_REF", "AUTO_COMPLETE_VIA_CHILDREN" };
            // "Substantial" means requirements that are not completed automatically through their
            // children.
            string[] vals = new string[] { badge.BADGE_ID, Utility.serializeBoolean(false) };
            return (ArrayList)Utility.searchForMultiple("REQUIREMENTS", fieldNames, vals, true);
        }

        /// <summary>
        /// Returns a list of printable requirements.
        /// <para>A requirement printable if it's either a direct requirement
        /// for a badge -or- a requirement for which at least one student has
        /// completed the requirement.</para>
        /// </summary>
        /// <param name="fullReqs">List of all requirements for a badge.</param>
        /// <param name="students">List of students (StudentInClasses).</param>
        /// <returns></returns>
        private static ArrayList trimPrintables(ArrayList fullReqs, ArrayList students) {
            ArrayList retVal = new ArrayList();
            for (int i = 0; i < fullReqs.Count; i++) {
                REQUIREMENTS curr = (REQUIREMENTS)fullReqs[i];
                // A leaf prints only when it hangs directly off the badge. Nested leaves appear
                // through their parent's children.
                if (curr.CHILD_THRESHHOLD == 0) {
                    // base case: no thershhold
                    // if is direct child of badge, add. (Can't be completed.)
                    // else, skip.
                    if (Utility.isVoid(curr.PARENT_REQ_REF)) retVal.Add(curr);
                    else continue;
                }
                else {
                    // if is a meta-requirement
                    // 1) get children, check if there's at least one completion
                    // (on EVERY child) amongst people...if so:
                    //      2a) add all children for which at least one person has
                    //          completed (recursively get its children in this
                    //          case as well...subsets aren't allowed to be printed*)
                    // if not (nobody completed any child):
                    //      2b) add all children.
                    //  *subsets aren't allowed to be printable because once
                    //  family member is completed, the printed version only needs
                    //  to list the family member name...this is printed after
                    //  a set of requirements has been collectively completed.
                    
                    // get this requirements children
                    ArrayList children = getDirectChildren(curr);

                    // if nobody has completed the child
                    bool somebodyCompleted = false;
                    foreach (StudentInClass stu in students) {
                        StudentInClass.StudentRow row = stu.getStudentRow();
                        // This passes true, so a parent counts as completed once enough children
                        // are done, even without its own sign-off.
                        if (reqPassed(curr, row.homework, true)) {
                            somebodyCompleted = true;
                            break;
                        }
                    }

                    // A leaf child with a parent is skipped by the recursive call, so only the
                    // meta children have their own children added again. Nothing is listed twice.
                    if (!somebodyCompleted) {
                        // no one has completed the meta-requirement
                        // add in all the children
                        // (recursive to handle multiple meta-reqs)
                        foreach (REQUIREMENTS child in children) retVal.Add(child);
                        foreach (REQUIREMENTS child in trimPrintables(children, students)) retVal.Add(child);
                    }
                    else {
                        // Once someone has completed the parent, each child is printed only if a
                        // student completed it, under the strict rule. This branch does not
                        // descend further.
                        foreach (REQUIREMENTS child in children) {
                            // if the child has been completed by anyone (AND)
                            bool completed = false;
                            foreach (StudentInClass stu in students) {
                                StudentInClass.StudentRow row = stu.getStudentRow();
                                // The flag stops a child from being added once for every student
                                // who completed it.
                                if (!completed && reqPassed(child, row.homework)) {
                                    retVal.Add(child);
                                    completed = true;
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        public static ArrayList getPrintables(BADGES badge, ArrayList students) {
            ArrayList toplevels = getTopLevels(badge);
            return trimPrintables(toplevels, students);
        }

        /// <summary>
        /// Returns a list of top-level requirements (badge only has an
        /// empty PARENT_REQ_REF -- it's empty string).
        /// </summary>
        /// <param name="badge"></param>
        /// <returns></returns>
        private static ArrayList getTopLevels(BADGES badge) {
            // Get top-level.
            string[] fieldNames = new string[] { "BADGE_REF", "PARENT_REQ_REF" };
            // Top-level requirements are matched by an empty-string PARENT_REQ_REF.
            string[] vals = new string[] { badge.BADGE_ID, "" };
            return (ArrayList)Utility.searchForMultiple("REQUIREMENTS", fieldNames, vals, true);
        }
        #endregion

        #region remaining requirements (helpers)
        /// <summary>
        /// Helper function for getRemainingRequirements... uses
        /// recursive definition and has some side effects.
        /// </summary>
        /// <param name="toCheck"></param>
        /// <param name="alreadyDone"></param>
        /// <returns></returns>
        private static ArrayList getRemainingHelper(ArrayList toCheck, ArrayList alreadyDone) {
            ArrayList retVal = new ArrayList();
            for (int i = 0; i < toCheck.Count; i++) {
                REQUIREMENTS curr = (REQUIREMENTS)toCheck[i];
                // A passed requirement hides its whole subtree, because nothing beneath it is
                // still needed.
                if (reqPassed(curr, alreadyDone)) continue;
                if (curr.CHILD_THRESHHOLD == 0) retVal.Add(curr);
                else {
                    // if auto_complete_via_children, don't show these -- they're 'completing' this
                    if (curr.AUTO_COMPLETE_VIA_CHILDREN.Equals(Utility.serializeBoolean(false))) retVal.Add(curr);
                    // Output is depth-first: a parent comes before its remaining descendants.
                    // Auto-complete parents are left out, since finishing their children completes
                    // them.
                    foreach (REQUIREMENTS req in
                        getRemainingHelper(getDirectChildren(curr), alreadyDone)) retVal.Add(req);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get remaining badge requirements.
        /// 
        /// <para>The top level items in the returned ArrayList are each
        /// valid (but that's it, 100% determined from the UI -- we might
        /// need to use some of the nested requirements to complete them);
        /// the nested items in the ArrayList represent items we do need
        /// to complete to complete our badge.
        /// 
        /// An ArrayList is returned so that simple requirements are
        /// conveniently sorted in chronological order.
        /// The following data structure could be used for organizational
        /// details, but the tree is easier to work with for the algorithm
        /// we use to grab the remaining requirements.
        /// 
        /// [tree with topmost containing node labeled badge, children are requirements]
        /// 
        /// This tree represents the remaining requirements.  Each assumes
        /// we've completed the current one, and we need all the children.
        /// The means we need the parts like:
        /// 
        /// [REQ]   [if OR -> any child], [if AND -> all children]
        /// </para>
        /// 
        /// </summary>
        /// <param name="badge"></param>
        /// <param name="alreadyDone"></param>
        /// <returns></returns>
        public static ArrayList getRemainingRequirements
            (BADGES badge, ArrayList alreadyDone) {
            ArrayList toplevels = getTopLevels(badge);
            return getRemainingHelper(toplevels, alreadyDone);
        }
        #endregion

        #region passing requirements

        /// <summary>
        /// Returns true if ArrayList has at minimum one req w/ same GUID
        /// as one passed in.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private static bool checkReq(ArrayList list, REQUIREMENTS val) {
            foreach (REQUIREMENTS req in list) {
                // Requirements are compared by ID rather than by reference, because the lists come
                // from separate queries and hold separate objects.
                if (req.REQUIREMENT_ID.Equals(val.REQUIREMENT_ID)) return true;
            }
            return false;
        }

        /// <summary>
        /// Similar to ArrayList method. Takes a req,
        /// refreshes the fullyQual for the ArrayList, returns true for each item that appears
        /// in the ArrayList.
        /// </summary>
        /// <param name="req"></param>
        /// <param name="reqString"></param>
        private static bool reqPassed(REQUIREMENTS req, string reqString) {
            return reqPassed(req, reqString, false);
        }

        /// <summary>
        /// Recursively checks if an requirement has been completed:
        /// a) Conducts (simple) base case check: does have a thershhold and has no children
        /// b) Checks if requirement is AUTO_COMPLETE, and if does,
        /// whether number of children are confirmed done.
        /// </summary>
        /// <param name="req">Requirement in db you want to check</param>
        /// <param name="reqString">Single requirement string.  ie: "QRHC"</param>
        /// <param name="ignoreNonAutoComplete">If true (default false), reqs
        /// where not auto-complete are treated as though an auto-complete check
        /// was given (helper function for reqPrintable).</param>
        /// <returns></returns>
        private static bool reqPassed(REQUIREMENTS req, string reqString, bool ignoreNonAutoComplete) {
            // Tokens are runs of letters and digits with at most one leading space, which is
            // trimmed off. Any other character only separates tokens, so "QR, QH" gives "QR" and
            // "QH".
            Match match = Regex.Match(reqString, " ?[0-9a-zA-Z]+");
            ArrayList doneList = new ArrayList();
            while (match.Success) {
                string trimmedMatch = match.ToString().Trim();
                // The badge is fetched again for every token. Tokens with no matching fully
                // qualified name are dropped without error, so the list holds only known
                // requirements.
                REQUIREMENTS item = getRequirementFromFullyQualName(
                    trimmedMatch, (BADGES)Utility.searchForUnique("BADGES",
                    new String[] { "BADGE_ID" }, new string[] { req.BADGE_REF }, true));
                if (item != null) doneList.Add(item);
                match = match.NextMatch();
            }

            return reqPassed(req, doneList, ignoreNonAutoComplete);
        }


        /// <summary>
        /// Overloaded version of reqPassed.
        /// </summary>
        /// <param name="req"></param>
        /// <param name="alreadyDone"></param>
        /// <returns></returns>
        private static bool reqPassed(REQUIREMENTS req, ArrayList alreadyDone) {
            return reqPassed(req, alreadyDone, false);
        }

        /// <summary>
        /// Overloaded version of get reqPassed.
        /// </summary>
        /// <param name="req"></param>
        /// <param name="alreadyDone"></param>
        /// <param name="ignoreNonAutoComplete"></param>
        /// <returns></returns>
        private static bool reqPassed(REQUIREMENTS req, ArrayList alreadyDone, bool ignoreNonAutoComplete) {
            // if no children, simple check
            if (req.CHILD_THRESHHOLD == 0) return checkReq(alreadyDone, req);

            // if AUTO_COMPLETE || we're just ignoring non auto-complete...
            else if (req.AUTO_COMPLETE_VIA_CHILDREN.Equals(Utility.serializeBoolean(true))
                && checkReq(alreadyDone, req)) return true;

            // if there are children, check from there.
            else {
                // Passing rules: a requirement with a zero threshold is a leaf and passes only if
                // listed. An auto-complete parent passes if it is listed itself, or if at least
                // CHILD_THRESHHOLD direct children pass. For example, with threshold 2 and three
                // children of which two pass, it passes. A parent that is not auto-complete also
                // needs its own entry in the list, unless ignoreNonAutoComplete is set.
                int numPassed = 0;
                foreach (REQUIREMENTS child in getDirectChildren(req)) {
                    // The same flag is passed down, so nested parents that are not auto-complete
                    // are judged by their children alone.
                    if (reqPassed(child, alreadyDone, ignoreNonAutoComplete)) numPassed++;
                }

                // if numPassed satisfies threshhold, then fine if it's auto_complete ||
                // we're ignoring non auto-complete && else if the check is there
                bool retVal = numPassed >= req.CHILD_THRESHHOLD;

                // don't care about non-auto-complete checking...
                if (retVal && req.AUTO_COMPLETE_VIA_CHILDREN.Equals(Utility.serializeBoolean(false)) && !ignoreNonAutoComplete)
                    retVal = checkReq(alreadyDone, req);

                return retVal;
            }
        }
        #endregion

        #region difference generator
        private static ArrayList getDirectChildren(REQUIREMENTS req) {
            return (ArrayList)Utility.searchForMultiple("REQUIREMENTS",
                new string[] { "PARENT_REQ_REF" }, new string[] { req.REQUIREMENT_ID }, true);
        }
        #endregion

        /// <summary>
        /// Generates a list of requirements that have been signed off on.
        /// </summary>
        /// <param name="badge_id"></param>
        public WorkRecord(string badge_id, string stc_id) {
            unusedItems = new ArrayList();
            currHomework_i = new Hashtable();
            stcID = stc_id;
            badgeID = badge_id;

            // get requirements
            string[] fieldnames = { "BADGE_REF" };
            string[] vals = { badgeID };
            // The homework table is keyed by fully qualified name, not by requirement GUID, so
            // updateHomework can compare it with parsed tokens.
            foreach (REQUIREMENTS req in Utility.searchForMultiple("REQUIREMENTS", fieldnames, vals, true)) {
                // see if has done the requirement
                string[] fnames = { "STC_REF", "REQUIREMENT_REF" };
                string[] fvals = { stcID, req.REQUIREMENT_ID };
                // The lookup uses only student and requirement, so IS_INACTIVE is not part of the
                // filter. The Hashtable.Add below throws if two requirements of the badge share a
                // fully qualified name.
                STUDENT_WORK doneWork = (STUDENT_WORK)Utility.searchForUnique("STUDENT_WORK", fnames, fvals, true);

                // if so, add to the already done list
                if (doneWork != null) currHomework_i.Add(getFullyQualifiedName(req), doneWork);
            }
        }

        public Hashtable updateHomework
            (string fullStr, BADGES forBadge, string stcRef, Hashtable currHomework) {
            // This works on the currHomework argument, which hides the property of the same name.
            // currHomework_i is not changed here.
            Hashtable retVal = new Hashtable();


            // build our retVal -- something we want to set into STUDENT_CLASS
            fullStr = fullStr.Trim();
            Match match = Regex.Match(fullStr, " ?[0-9a-zA-Z]+");
            while (match.Success) {
                string trimmedMatch = match.ToString().Trim();
                REQUIREMENTS req = getRequirementFromFullyQualName(
                    trimmedMatch.Trim(),
                    forBadge);
                if (req == null) {
                    match = match.NextMatch();
                    continue;
                }
                STUDENT_WORK newWork = generateSTUDENT_WORK();
                newWork.REQUIREMENT_REF = req.REQUIREMENT_ID;
                newWork.STC_REF = stcRef;
                // Keys are the tokens as typed. Lookup matched them exactly against
                // getFullyQualifiedName, so they line up with the keys the constructor builds. A
                // repeated token overwrites the earlier entry, leaving one record per name.
                retVal[trimmedMatch] = newWork;
                match = match.NextMatch();
            }

            // go through keys, updating student's persisted homework
            foreach (string theKey in retVal.Keys) {
                STUDENT_WORK w = (STUDENT_WORK)retVal[theKey];
                // Only names the student did not already have are persisted, so existing rows are
                // not duplicated.
                if (!currHomework.ContainsKey(theKey)) {
                    Utility.DefaultBroker.Persist(w);
                }
            }

            // if it doesn't match one in our new HW list, remove it
            foreach (string theKey in currHomework.Keys) {
                STUDENT_WORK w = (STUDENT_WORK)currHomework[theKey];
                // A name that is absent from the new string deactivates the old record rather than
                // deleting it. A name that is kept swaps the fresh, unpersisted record for the
                // existing one, so every returned value is a stored row.
                if (!retVal.ContainsKey(theKey)) {
                    w.IS_INACTIVE = Utility.serializeBoolean(true);
                    Utility.DefaultBroker.Persist(w);
                }
                else retVal[theKey] = w;
            }
            return retVal;
        }

    }
}
