/*
 * Holds one ConfigData per config table and creates each on the first read of its property, from
 * the matching Fg_*.json entry. ConfigData reads the shared text dictionary only when it is
 * constructed, so the text must be in ConfigData.dataDic before a table's first access. A table
 * read earlier keeps its empty list, because the cached object is returned from then on. Twelve
 * tables have public backing fields, so an object assigned there is returned instead of a loaded
 * one; Fg_language and Fg_catdec are reachable only through their properties.
 */
namespace Framework
{
    public class ConfigDataMan
    {
        public ConfigData<Fg_bait> _Fg_bait;
        public ConfigData<Fg_commodity> _Fg_commodity;
        public ConfigData<Fg_const> _Fg_const;
        public ConfigData<Fg_dialog> _Fg_dialog;
        public ConfigData<Fg_fish> _Fg_fish;
        public ConfigData<Fg_friends> _Fg_friends;
        public ConfigData<Fg_guide> _Fg_guide;
        public ConfigData<Fg_guide_text> _Fg_guide_text;
        public ConfigData<Fg_item> _Fg_item;
        public ConfigData<Fg_property> _Fg_property;
        public ConfigData<Fg_spot> _Fg_spot;
        public ConfigData<Fg_task> _Fg_task;
        private ConfigData<Fg_language> _Fg_language;
        private ConfigData<Fg_catdec> _Fg_catdec;

        /// <summary>
        /// Fg_language's field is private, so this getter is the only way to reach or create it.
        /// </summary>
        public ConfigData<Fg_language> Fg_language
        {
            get
            {
                // The table is created on the first read only; later reads return the same object.
                if (_Fg_language == null)
                {
                    // For example, a first read before dataDic holds "Fg_language.json" caches a
                    // table with an empty list.
                    _Fg_language = new ConfigData<Fg_language>("Fg_language.json");
                }
                return _Fg_language;
            }
        }

        public ConfigData<Fg_friends> Fg_friends
        {
            get
            {
                if (_Fg_friends == null)
                {
                    _Fg_friends = new ConfigData<Fg_friends>("Fg_friends.json");
                }
                return _Fg_friends;
            }
        }

        public ConfigData<Fg_fish> Fg_fish
        {
            get
            {
                if (_Fg_fish == null)
                {
                    // Each getter follows this pattern, so a table whose field was set directly is
                    // returned without reading dataDic.
                    _Fg_fish = new ConfigData<Fg_fish>("Fg_fish.json");
                }
                return _Fg_fish;
            }
        }

        public ConfigData<Fg_task> Fg_task
        {
            get
            {
                if (_Fg_task == null)
                {
                    _Fg_task = new ConfigData<Fg_task>("Fg_task.json");
                }
                return _Fg_task;
            }
        }

        public ConfigData<Fg_item> Fg_item
        {
            get
            {
                if (_Fg_item == null)
                {
                    _Fg_item = new ConfigData<Fg_item>("Fg_item.json");
                }
                return _Fg_item;
            }
        }

        public ConfigData<Fg_commodity> Fg_commodity
        {
            get
            {
                if (_Fg_commodity == null)
                {
                    _Fg_commodity = new ConfigData<Fg_commodity>("Fg_commodity.json");
                }
                return _Fg_commodity;
            }
        }

        public ConfigData<Fg_dialog> Fg_dialog
        {
            get
            {
                if (_Fg_dialog == null)
                {
                    _Fg_dialog = new ConfigData<Fg_dialog>("Fg_dialog.json");
                }
                return _Fg_dialog;
            }
        }

        public ConfigData<Fg_const> Fg_const
        {
            get
            {
                if (_Fg_const == null)
                {
                    _Fg_const = new ConfigData<Fg_const>("Fg_const.json");
                }
                return _Fg_const;
            }
        }

        public ConfigData<Fg_property> Fg_property
        {
            get
            {
                if (_Fg_property == null)
                {
                    _Fg_property = new ConfigData<Fg_property>("Fg_property.json");
                }
                return _Fg_property;
            }
        }

        public ConfigData<Fg_catdec> Fg_catdec
        {
            get
            {
                // Like Fg_language, Fg_catdec is reachable only here, since its field is private.
                if (_Fg_catdec == null)
                {
                    _Fg_catdec = new ConfigData<Fg_catdec>("Fg_catdec.json");
                }
                return _Fg_catdec;
            }
        }

        public ConfigData<Fg_bait> Fg_bait
        {
            get
            {
                if (_Fg_bait == null)
                {
                    _Fg_bait = new ConfigData<Fg_bait>("Fg_bait.json");
                }
                return _Fg_bait;
            }
        }

        public ConfigData<Fg_spot> Fg_spot
        {
            get
            {
                if (_Fg_spot == null)
                {
                    // The key passed is the file name with its extension, so dataDic must use the
                    // same form, for example Fg_spot.json.
                    _Fg_spot = new ConfigData<Fg_spot>("Fg_spot.json");
                }
                return _Fg_spot;
            }
        }

        public ConfigData<Fg_guide> Fg_guide
        {
            get
            {
                if (_Fg_guide == null)
                {
                    _Fg_guide = new ConfigData<Fg_guide>("Fg_guide.json");
                }
                return _Fg_guide;
            }
        }

        public ConfigData<Fg_guide_text> Fg_guide_text
        {
            get
            {
                if (_Fg_guide_text == null)
                {
                    // Fg_guide_text is a separate table, loaded from its own file and cached apart
                    // from Fg_guide.
                    _Fg_guide_text = new ConfigData<Fg_guide_text>("Fg_guide_text.json");
                }
                return _Fg_guide_text;
            }
        }
    }
}
