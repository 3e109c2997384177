/*
 * Picks and schedules songs for the player from named playlist groups, one per XML file in
 * xml_files/playlists. The constructor registers StartNextUtwor as the player's end callback and
 * PrepareNextUtwor as its start callback. While one song plays, a random next one is prepared;
 * when it ends, a queued dedication or the prepared song is played. A time controller gates
 * playback, and outside the allowed time StartPlaying is registered to resume later.
 * KeepLoadingUtwors loops forever, so it needs a thread of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using connector;

namespace alneTra
{
    public class Playlist
    {
        private Queue<string> lastUsed = new Queue<string>();
        private string lastRandomed = "";
        private Utwor preparedNextUtwor = null;
        private Dictionary<String, PlaylistGroup> grupy = new Dictionary<string, PlaylistGroup>();
        private Random r;
        private PlaylistGroup grupa;


        public Playlist()
        {
            r = new Random(DateTime.Now.Millisecond);

            // PreparePlayer reads MainClass.singelton.player, so the singleton and its player must
            // exist before a Playlist is built.
            PreparePlayer();
            LoadPlaylistGroups();
        }

        public void LoadPlaylistGroups()
        {
            grupy.Clear();
            DirectoryInfo d = new DirectoryInfo("xml_files/playlists");
            foreach ( FileInfo file in d.GetFiles("*xml") )
            {
                string s = file.Name;
                // Drops the last four characters to form the group name, so rock.xml becomes the
                // group rock.
                s = s.Substring(0, s.Length - 4);
                grupy.Add(s, new PlaylistGroup(s));
            }
        }
        public void PreparePlaylistGroups()
        {
            foreach (KeyValuePair<String, PlaylistGroup> para in grupy)
                para.Value.LoadList();
        }
        public void ChoosePlaylistGroup(string name)
        {
            // Unknown names are ignored entirely. For a known group the choice is saved in config,
            // and the prepared song is discarded and picked again from the new group.
            if (grupy.ContainsKey(name))
            {
                PlaylistGroup group = null;
                if (grupy.TryGetValue(name, out group))
                {
                    grupa = group;
                    MainClass.singelton.config.SetPlaylistGroupName(name);
                }


                PrepareNextUtworPrioritly();

            }

        }
        
        private PlaylistGroup GetGroup(string group)
        {
            PlaylistGroup g = null;
            if (grupy.TryGetValue(group, out g))
                return g;
            return null;
        }


        public string[] GetAvailbleToAdd(string group)
        {
            List<String> nazwyAll = new List<String>();
            
            // This local shadows the field of the same name, so the current group is not changed
            // here.
            PlaylistGroup grupa;

            grupy.TryGetValue(group, out grupa);

            string[] nazwyGrupa = grupa.GetUtworNameList();
            List<String> nie = new List<string>();

            DirectoryInfo d = new DirectoryInfo("music_files/");
            foreach (FileInfo file in d.GetFiles("*.mp3"))
            {
                nazwyAll.Add(file.Name);
            }
            

            Console.WriteLine("szukam");
            foreach (string s in nazwyAll)
            {
                bool b = true;
                
                foreach (string ss in nazwyGrupa)
                {
                    if (ss == s)
                    {
                        b = false;
                        break;
                    }
                }

                if (b)
                {
                    Console.WriteLine(s);
                    nie.Add(s);
                }
            }
            return nie.ToArray();
        }
        /// <summary>
        /// Takes the first group in the dictionary's enumeration order; with no groups, grupa stays
        /// null.
        /// </summary>
        public void ChoosePlaylistGroup()
        {
            foreach (KeyValuePair<String, PlaylistGroup> para in grupy)
            {
                grupa = para.Value;
                break;
            }
        }


        public void SetGroupAvailble()
        {
            if (grupa == null)
                ChoosePlaylistGroup();
        }
        
        
        public UtworFileInfo[] GetUtworFileInfoList()
        {
            SetGroupAvailble();
            return grupa.GetUtworFileInfoList();
        }
        
        public UtworFileInfo[] GetUtworFileInfoList(string group)
        {
           // GetGroup returns null for an unknown name, so this call then throws.
           return GetGroup(group).GetUtworFileInfoList();
        }
        
        
        public string[] GetLoadedUtworsAsStringArray()
        {
            List<String> utwory = new List<string>();
            foreach (UtworFileInfo u in this.GetUtworFileInfoList())
            {
                utwory.Add(u.GetFileName());
            }
            return utwory.ToArray();
        }
        public string[] GetGrupsNames()
        {
            List<String> names = new List<String>();
            foreach (KeyValuePair<string, PlaylistGroup> para in grupy)
            {
                names.Add(para.Key);
            }
            return names.ToArray();
        }
        public string GetGrupName()
        {
            return grupa.GetName();
        }


        public IPlaylistGroupController GetPlaylistGroupController(string name)
        {
            return GetGroup(name);
        }
        public bool DeleteUtwor(string s)
        {
            grupa.DeleteUtwor(s);
            return true;
        }
        /// <summary>
        /// Searches every group, not only the current one.
        /// </summary>
        public bool IsLoaded(string utwor)
        {
            foreach (KeyValuePair<String, PlaylistGroup> para in grupy)
            {
                if (Array.IndexOf(para.Value.GetUtworNameList(), utwor) >= 0)
                    return true;
            }
            return false;
        }


        private void PreparePlayer()
        {
            MainClass.singelton.player.SetOnEnd(new Player.FunctionDelegate(this.StartNextUtwor));
            MainClass.singelton.player.SetOnStart(new Player.FunctionDelegate(this.PrepareNextUtwor));
        }

        /// <summary>
        /// Returns true inside the allowed time. Otherwise it registers StartPlaying to run when
        /// the allowed time begins and returns false.
        /// </summary>
        private bool ReadyForNextUtwor()
        {
            if (MainClass.singelton.timeControler.TimeOk())
            {
                return true;
            }
            else
            {
                MainClass.singelton.timeControler.SetTimeStartEvent(
                    new TimeControler.TimeStartEvent(this.StartPlaying));
                return false;
            }
        }

        public void StartPlaying()
        {
            StartNextUtwor();
        }
        public void StartNextUtwor()
        {
            if (ReadyForNextUtwor())
            {
                // A pending dedication takes precedence; the prepared random song stays in place
                // for a later turn.
                Dedykacja d =
                            MainClass.singelton.dedykator.GetDedication();
                Utwor u;
                if (d != null)
                {
                    u = d.GetUtwor();
                    MainClass.singelton.player.Play(u);
                    Console.WriteLine("Odtwarzanie dedykacji: " + u.getTitle());
                    d.Activate();
                }
                else
                {
                    if (preparedNextUtwor == null)
                    {
                        PrepareNextUtwor();
                    }
                    // If preparing still found nothing, for example in an empty group, the retry
                    // is deferred to the next time-start event rather than dropped.
                    if (preparedNextUtwor == null)
                    {
                        MainClass.singelton.timeControler.SetTimeStartEvent(
                            new TimeControler.TimeStartEvent(this.StartPlaying));
                        return;
                    }
                    Console.WriteLine("Odtwarzanie: " + preparedNextUtwor.getTitle());
                    Utwor p = preparedNextUtwor;
                    // The field is cleared before Play, so if the player fires its start callback
                    // during Play, PrepareNextUtwor sees null and picks a fresh song.
                    preparedNextUtwor = null;
                    MainClass.singelton.player.Play(p);
                }
            }
        }
        /// <summary>
        /// Forces a new pick even when a song is already prepared.
        /// </summary>
        public void PrepareNextUtworPrioritly()
        {
            preparedNextUtwor = null;
            PrepareNextUtwor();
        }

        /// <summary>
        /// Returns true for a recently used title. Otherwise it records the title and trims the
        /// queue to a third of the group's good songs. With 9 good songs the limit is 3: enqueuing
        /// a fourth title gives a count of 4, which is over 3, so the oldest is dropped. With fewer
        /// than 3 good songs the limit is 0, so each title is removed right after being added.
        /// </summary>
        private bool LastUsed(string utwor)
        {
            foreach (string s in lastUsed)
            {
                if (s == utwor)
                {
                    return true;
                }
            }
            // Recording happens here, at preparation time, even if the prepared song is later
            // replaced.
            lastUsed.Enqueue(utwor);
            if (lastUsed.Count > (grupa.NumberOfGoodLoadedUtwors() / 3))
                lastUsed.Dequeue();
            return false;
        }

        public void PrepareNextUtwor()
        {
             if (preparedNextUtwor == null)
            {     
                if (grupa == null)
                    ChoosePlaylistGroup();

                // Up to 20 draws; the loop stops at the first title that is not recent or at a
                // null draw. If all 20 draws are recent, the last one is kept anyway.
                for (int i = 0; i < 20; ++i)
                {
                    preparedNextUtwor = grupa.GetRandomUtwor();
                    if (preparedNextUtwor == null || !LastUsed(preparedNextUtwor.getTitle()))
                    {
                        break;
                    }
                    
                }
                
               
            }
             if (preparedNextUtwor != null)
                 Console.WriteLine("Przygotowano: " + preparedNextUtwor.getTitle());
        }


        public void KeepLoadingUtwors()
        {
            while (true)
            {
                foreach (KeyValuePair<String, PlaylistGroup> para in grupy)
                {
                    // Each pass reloads every group, waiting 200 ms between groups and one second
                    // after the whole pass.
                    para.Value.LoadGroup();
                    Thread.Sleep(200);
                }
                Thread.Sleep(1000);

            }

        }


    }

}
