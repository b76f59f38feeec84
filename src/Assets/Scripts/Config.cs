/*
 * Loads the game's data files from StreamingAssets into static fields that other code reads
 * directly: map points and tasks, shop decorations, upgrade tiers, level tile grids and comic
 * strips with their animations. Each Read method parses one XML or TMX file with XmlDocument and
 * replaces its own fields. Any exception is printed and swallowed, so a field can be left null,
 * stale or half filled. CounterCoinsOnLevel calls ReadLevelTmx and then reads the Matrix it fills,
 * so the last level counted stays in Matrix and SceneColors.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Globalization;

public class Config : MonoBehaviour
{
    public static ImportedTask[] Tasks;
    public static ImportedObject[] Points;
    public static ImportedObject[][] Decorations;
    public static UpgradedObject[] Upgrades;
    public static ImportedObject[][] Strips;
    public static ImportedAnimation[][] Animations;

    /// <summary>
    /// Tile grid of the last level read, indexed [column, row], with each cell holding the file's
    /// value minus one.
    /// </summary>
    public static int[,] Matrix;
    public static List<int> SceneColors;

    /// <summary>
    /// Loads both files only once; because Points is assigned before tasks.xml is read, a failure
    /// there leaves Tasks null and the next call reads both files again.
    /// </summary>
    public static void ReadMapConfig()
    {
        try
        {
            if (Points != null && Tasks != null) { return; }
            StreamReader sr = File.OpenText(Application.streamingAssetsPath + "/xml/map/points.tmx");
            string doc_str = sr.ReadToEnd();
            sr.Close();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(doc_str);
            XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("object");
            Points = new ImportedObject[xmlNodes.Count];
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                XmlNode node = xmlNodes[i];
                // Coordinates are taken from the third and fourth attribute positions rather than
                // by name, so the points file must keep that attribute order.
                Points[i].x = int.Parse(node.Attributes[3].InnerText);
                Points[i].y = int.Parse(node.Attributes[4].InnerText);
            }

            sr = File.OpenText(Application.streamingAssetsPath + "/xml/map/tasks.xml");
            doc_str = sr.ReadToEnd();
            sr.Close();
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(doc_str);
            xmlNodes = xmlDoc.GetElementsByTagName("level");
            Tasks = new ImportedTask[xmlNodes.Count];
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                XmlNode node = xmlNodes[i];
                // Missing attributes fall back to defaults: id becomes the element's position in
                // the file and type, backimage and comix become 0.
                Tasks[i].id = (node.Attributes.GetNamedItem("id") == null) ? i : int.Parse(node.Attributes.GetNamedItem("id").InnerText);
                Tasks[i].type = (node.Attributes.GetNamedItem("type") == null) ? 0 : int.Parse(node.Attributes.GetNamedItem("type").InnerText);
                Tasks[i].back = (node.Attributes.GetNamedItem("backimage") == null) ? 0 : int.Parse(node.Attributes.GetNamedItem("backimage").InnerText);
                Tasks[i].comix = (node.Attributes.GetNamedItem("comix") == null) ? 0 : int.Parse(node.Attributes.GetNamedItem("comix").InnerText);
            }
        }
        catch (Exception e)
        {
            print(e.ToString());
        }
    }

    public static void ReadDecorConfig()
    {
        try
        {
            StreamReader sr = File.OpenText(Application.streamingAssetsPath + "/xml/shop/shop.xml");
            string doc_str = sr.ReadToEnd();
            sr.Close();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(doc_str);
            XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("decor");
            Decorations = new ImportedObject[xmlNodes.Count][];
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                // Each child of a decor element is one placement of the same image, so a decor
                // element with three children yields three entries.
                XmlNodeList locations = xmlNodes[i].ChildNodes;
                ImportedObject[] images = new ImportedObject[locations.Count];
                for (int j = 0; j < locations.Count; j++)
                {
                    images[j].x = int.Parse(locations[j].Attributes.GetNamedItem("x").InnerText);
                    images[j].y = int.Parse(locations[j].Attributes.GetNamedItem("y").InnerText);
                    images[j].angle = float.Parse(locations[j].Attributes.GetNamedItem("angle").InnerText, CultureInfo.InvariantCulture);
                    // Every placement takes its image name from the parent's string attribute with
                    // ".png" appended.
                    images[j].name = xmlNodes[i].Attributes.GetNamedItem("string").InnerText + ".png";
                }
                Decorations[i] = images;
            }
        }
        catch (Exception e)
        {
            print(e.ToString());
        }
    }

    public static void ReadUpgradesConfig()
    {
        try
        {
            StreamReader sr = File.OpenText(Application.streamingAssetsPath + "/xml/buffs/buffs.xml");
            string doc_str = sr.ReadToEnd();
            sr.Close();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(doc_str);
            XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("buff");
            Upgrades = new UpgradedObject[xmlNodes.Count];
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                Upgrades[i].name = xmlNodes[i].Attributes.GetNamedItem("name").InnerText;
                Upgrades[i].level = new int[3];
                Upgrades[i].price = new int[3];
                // Each buff has exactly three tiers, read from level1..level3 and price1..price3;
                // a missing attribute throws and stops loading of the remaining buffs.
                for (int j = 0; j < 3; j++)
                {
                    Upgrades[i].level[j] = int.Parse(xmlNodes[i].Attributes.GetNamedItem("level" + (j + 1)).InnerText);
                    Upgrades[i].price[j] = int.Parse(xmlNodes[i].Attributes.GetNamedItem("price" + (j + 1)).InnerText);
                }
            }
        }
        catch (Exception e)
        {
            print(e.ToString());
        }
    }

    public static void ReadLevelTmx(int _num)
    {
        try
        {
            // Pads single-digit numbers to two digits, so level 7 opens "07.tmx" and level 12
            // opens "12.tmx".
            string str_num = ((_num < 10) ? "0" + _num.ToString() : _num.ToString());
            StreamReader sr = File.OpenText(Application.streamingAssetsPath + "/xml/levels/mosaics/" + str_num + ".tmx");
            string doc_str = sr.ReadToEnd();
            sr.Close();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(doc_str);
            XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("data");
            // The layer's CSV text is split into rows on any line ending, with blank lines
            // dropped.
            string[] strings = xmlNodes[0].InnerText.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
            // The width comes from the first row only; a longer later row throws out of range and
            // ends the read through the catch.
            Matrix = new int[strings[0].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Length, strings.Length];
            SceneColors = new List<int>();
            for (int i = 0; i < strings.Length; i++)
            {
                string[] raw = strings[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < raw.Length; j++)
                {
                    int temp;
                    if (Int32.TryParse(raw[j], out temp))
                    {
                        // Stores each value minus one, so a raw 1 becomes 0 and a raw 0 becomes
                        // -1; an entry that fails to parse leaves the cell at 0.
                        Matrix[j, i] = temp - 1;

                        // SceneColors collects each distinct stored value other than 0 in
                        // first-seen order, which includes -1 from a raw 0.
                        if (Matrix[j, i] != 0 && SceneColors.IndexOf(Matrix[j, i]) == -1)
                        {
                            SceneColors.Add(Matrix[j, i]);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            print(e.ToString());
        }
    }

    public static void CounterCoinsMax()
    {
        int sum = 0;
        // Levels are numbered from 1, so loop index i stands for level i + 1.
        for (int i = 0; i < Reg.LevelsTotal; i++)
        {
            sum += CounterCoinsOnLevel(i + 1);
        }
    }

    /// <summary>
    /// Returns a random estimate of the coins on one level, so repeated calls can differ. It first
    /// builds a flag per grid cell: with step 5 the first flag falls at index 2, and each later one
    /// at the previous index plus 5 or 6, for example 2, then 7 or 8. Then only cells holding a
    /// value above 0 use up flags in order, and each flagged one adds Reg.CoinsInc.
    /// </summary>
    public static int CounterCoinsOnLevel(int _num_level)
    {
        int step = 5;
        int coin_growth = step / 2;
        int count = 0;
        int index = 0;
        ReadLevelTmx(_num_level);
        
        int x_size = Matrix.GetUpperBound(0) + 1;
        int y_size = Matrix.GetUpperBound(1) + 1;
        int[] bricks = new int[x_size * y_size];
        for (int i = 0; i < bricks.Length; i++)
        {
            int val = 0;
            if (i >= coin_growth)
            {
                coin_growth = i + step + MyRandom(2);
                val = 1;
            }
            bricks[i] = val;
        }

        // foreach walks the 2D array with the row index changing fastest, so flags are assigned
        // column by column.
        foreach (int num in Matrix)
        {
            if (num > 0)
            {
                if (bricks[index++] == 1)
                {
                    count += Reg.CoinsInc;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Range with int arguments excludes the maximum, so MyRandom(2) returns 0 or 1.
    /// </summary>
    private static int MyRandom(int _max)
    {
        return UnityEngine.Random.Range(0, _max);
    }

    /// <summary>
    /// Unlike level files, the comic number is not zero-padded, so 3 opens "comics3.xml".
    /// </summary>
    public static void ReadComixConfig(int _num)
    {
        try
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(File.ReadAllText(Application.streamingAssetsPath + "/xml/comics/comics" + _num + ".xml"));
            XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("strip");
            Strips = new ImportedObject[xmlNodes.Count][];
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                XmlNodeList contents = xmlNodes[i].ChildNodes;
                ImportedObject[] images = new ImportedObject[contents.Count];
                for (int j = 0; j < contents.Count; j++)
                {
                    images[j].x = int.Parse(contents[j].Attributes.GetNamedItem("x").InnerText);
                    images[j].y = int.Parse(contents[j].Attributes.GetNamedItem("y").InnerText);
                    images[j].name = contents[j].Attributes.GetNamedItem("id").InnerText;
                    // Only the file name is kept, so a path such as "img/a/b.png" becomes "b.png".
                    images[j].path = Path.GetFileName(contents[j].Attributes.GetNamedItem("path").InnerText);
                    // Every image in a strip records the strip's id as its group.
                    images[j].group = Path.GetFileName(xmlNodes[i].Attributes.GetNamedItem("id").InnerText);
                }
                Strips[i] = images;
            }
            xmlNodes = xmlDoc.GetElementsByTagName("animation");
            Animations = new ImportedAnimation[xmlNodes.Count][];
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                XmlNodeList contents = xmlNodes[i].ChildNodes;
                ImportedAnimation[] steps = new ImportedAnimation[contents.Count];
                for (int j = 0; j < contents.Count; j++)
                {
                    // Animation attributes are optional: a missing string becomes null and a
                    // missing number becomes positive infinity.
                    steps[j].id = NormalizeStringAttr(contents[j].Attributes.GetNamedItem("id"));
                    steps[j].from = NormalizeStringAttr(contents[j].Attributes.GetNamedItem("from"));
                    steps[j].type = NormalizeStringAttr(contents[j].Attributes.GetNamedItem("type"));
                    steps[j].start_time = NormalizeFloatAttr(contents[j].Attributes.GetNamedItem("start_time"));
                    steps[j].duration = NormalizeFloatAttr(contents[j].Attributes.GetNamedItem("duration"));
                    steps[j].x = NormalizeFloatAttr(contents[j].Attributes.GetNamedItem("x"));
                    steps[j].y = NormalizeFloatAttr(contents[j].Attributes.GetNamedItem("y"));
                    steps[j].angle = NormalizeFloatAttr(contents[j].Attributes.GetNamedItem("angle"));
                    steps[j].alpha = NormalizeFloatAttr(contents[j].Attributes.GetNamedItem("alpha"));
                    steps[j].scale = NormalizeFloatAttr(contents[j].Attributes.GetNamedItem("scale"));
                }
                Animations[i] = steps;
            }
        }
        catch (Exception e)
        {
            print(e.ToString());
        }
    }
        private static string NormalizeStringAttr(XmlNode _node)
        {
        return _node == null ? null : _node.InnerText;
        }

        /// <summary>
        /// Returns positive infinity both for a missing attribute and for one that parses to NaN;
        /// text that is not a number throws, which aborts ReadComixConfig's remaining parsing.
        /// </summary>
        private static float NormalizeFloatAttr(XmlNode _node)
        {
        return _node != null && !float.IsNaN(float.Parse(_node.InnerText, CultureInfo.InvariantCulture)) ? float.Parse(_node.InnerText, CultureInfo.InvariantCulture) : float.PositiveInfinity;
    }
}
