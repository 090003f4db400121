/*
 * Parses an XML string with a persons root into the shared static rank list, stores the root's
 * myid attribute in LocalUserID, then orders entries by score from highest to lowest. Any error is
 * swallowed, which leaves the entries added before it failed.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class LocalRankList
{
    public static List<RankUser> mLocalRankList = new List<RankUser>();

    public static string LocalUserID = string.Empty;

    public static void LoadLoaclRankListData(string str)
    {
        mLocalRankList.Clear();
        XmlDocument tempxml = new XmlDocument();
        tempxml.XmlResolver = null;
        try
        {
            tempxml.LoadXml(str);
            XmlNode tempRootNode = tempxml.SelectSingleNode("persons");
            if (tempRootNode != null)
            {
                LocalUserID = tempRootNode.Attributes != null ? tempRootNode.Attributes["myid"].Value : string.Empty;
                foreach (XmlElement tempNode in tempRootNode.ChildNodes)
                {
                    RankUser mRankUserItem = new RankUser();
                    mRankUserItem.NickName = tempNode.SelectSingleNode("name").InnerText;
                    // Scores must fit an int, so a larger or non-numeric value throws and ends the
                    // load.
                    mRankUserItem.RankValue = (long)int.Parse(tempNode.SelectSingleNode("score").InnerText);
                    mRankUserItem.StateName = tempNode.SelectSingleNode("id").InnerText;
                    mLocalRankList.Add(mRankUserItem);
                }
            }

            mLocalRankList.Sort(

                delegate(RankUser item1, RankUser item2)
                {
                    // Subtracting item1 from item2 sorts in descending order: scores 5 and 9 give
                    // Sign(4) = 1, so the 9 entry comes first.
                    return Math.Sign((long)item2.RankValue - (long)item1.RankValue);
                }

                );
        }
        catch (Exception)
        {
        }
    }
}
