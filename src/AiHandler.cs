/*
 * Keeps a population of 100 genetic AI descriptions read from numbered JSON resources and records
 * a fitness for each by index. Breeding keeps the 10 fittest unchanged and adds 90 children. The
 * whole batch is then written over info0 to info99 under Application.dataPath and reloaded.
 * CreateRandomBatch seeds a generation through the same write path, and SaveBest stores a single
 * description without overwriting earlier ones.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using LanbeTia.Unity.Mmaf;
using LanbeTia.Unity;

public class AiHandler {
    const string InfoPath = "Data/AI/info";

    const int ParentCount = 10;
    const int BatchSize = 100;


    List<GeneticAiInfo> m_Genetic;

    public AiHandler() {
        LoadGenetics();
    }
    
    public void LoadGenetics() {

        m_Genetic = new List<GeneticAiInfo>();

        for (int i = 0; i < BatchSize; i++) {

            // Files are expected at info0 to info(BatchSize - 1).
            var info = Utilities.LoadJson("Data/AI/Genetic/info"+i).To<GeneticAiInfo>();

            m_Genetic.Add(info);
        }
    }

    
    

    /// <summary>
    /// index is the file number the entry was loaded from.
    /// </summary>
    public void SetFitness(int index, float fitness) {
        Debug.LogWarning("Fitness : "+index+", "+fitness);
        m_Genetic[index].Fitness = fitness;
    }


    public bool StartBreeding() {

        Debug.Log("Starting Breed");

        // Sorts fittest first because y is compared with x, so the first ten entries become
        // parents and are rewritten as info0 to info9.
        m_Genetic.Sort((GeneticAiInfo x, GeneticAiInfo y) => {
            return y.Fitness.CompareTo(x.Fitness);
        });
        
        var parents = new List<GeneticAiInfo>();
        for (int i = 0; i < ParentCount; i++) {
            parents.Add(m_Genetic[i]);
        }

        Debug.Log("Breeding");
        // Get Children
        var children = new List<GeneticAiInfo>();
        // Pairs are neighbours (0 with 1, 1 with 2 ... 9 with 0, then round again), two children
        // a pair, until parents and children fill the batch.
        for (int i = 0; ParentCount + children.Count < BatchSize; i++) {

            // Breed like monogamous rabbits
            var siblings = Breed(parents[i % ParentCount], parents[(i + 1) % ParentCount]);

                // Each pass adds two children, so with 10 parents the loop stops after 45 passes
                // and 90 children, filling the batch to exactly 100.
                children.Add(siblings.A);
                children.Add(siblings.B);
            
        }
        
        Debug.Log("Mutated");
        // Add children to the parents
        parents.AddRange(children);

        Debug.Log("Repopulating");
        // Save as new batch
        CreateBatch(parents);

        Debug.Log("Complete");

        return true;
    }


    /// <summary>
    /// Each child starts as a clone of one parent, is crossed with the other and then mutated, so
    /// the two siblings differ in which parent they start from.
    /// </summary>
    private Tuple<GeneticAiInfo, GeneticAiInfo> Breed(GeneticAiInfo p1, GeneticAiInfo p2) {
        var c1 = p1.Clone();
        c1.Cross(p2);

        var c2 = p2.Clone();
        c2.Cross(p1);

        c1.Mutate();
        c2.Mutate();

        return new Tuple<GeneticAiInfo, GeneticAiInfo>(c1, c2);
    }



    public void CreateBatch(List<GeneticAiInfo> info) {
        // File number is list position and File.Create replaces any existing file; the reload then
        // rebuilds m_Genetic from the written files.
        for (int i = 0; i < info.Count; i++) {


            var path = "/Resources/Data/AI/Genetic/info" + i + ".txt";
            var filepath = Application.dataPath + path;


            var json = info[i].ConvertToString();

            using(FileStream fs = File.Create(filepath)) {
                AddText(fs, json);
            }
        }

        LoadGenetics();
    }

    public void CreateRandomBatch() {

        var batch = new List<GeneticAiInfo>();
        for (int i = 0; i < BatchSize; i++) {
            batch.Add(GeneticAiInfo.CreateRandom());
        }

        CreateBatch(batch);
    }

    public void SaveBest(string type, GeneticAiInfo info) {

        int i = 0;
        var path = "/Resources/Data/AI/"+type+i+".txt";
        var filepath = Application.dataPath + path;

        // Probes type0, type1 and so on until a name is free, so earlier saves are kept.
        while (File.Exists(filepath)) {
            i++;
            path = "/Resources/Data/AI/" + type + i + ".txt";
            filepath = Application.dataPath + path;
        }

        var json = info.ConvertToString();

        using(FileStream fs = File.Create(filepath)) {
            AddText(fs, json);
        }
    }

    private static void AddText(FileStream fs, string value) {
        // GetBytes returns no preamble, so the byte-order mark enabled here is not written.
        byte[] bytes = new UTF8Encoding(true).GetBytes(value);
        fs.Write(bytes, 0, bytes.Length);
    }




}
