/*
 * Wraps one utterance, built from one or more dictionaries that are added and later updated by
 * identifier, for display in a list bound through INotifyPropertyChanged. The first dictionary
 * gives the identifier and the cached image file name, and the last one gives the phase. Text
 * joins every entry's text, converting "oxk" entries through OxkConverter, and returns null when
 * any entry has neither kind of text; IsImage, IsText, Image and the heights all depend on that
 * null. The brush properties pick colours from UDTalk_NetworkLib, using the static selected
 * identifier and lock callback that all containers share.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using static System.Text.Encoding;

namespace UDTalk
{
    public class UtteranceContainer : INotifyPropertyChanged
    {
        #region member values
        private string _name;
        private string _editor;
        private string _number;
        private string _snr;
        private string _rawData;
        private DateTime _timestamp;
        private DateTime _endTimestamp;

        /// <summary>
        /// Shared by every container. Background compares it with each container's identifier to
        /// find the selected row.
        /// </summary>
        public static string currentUtteranceIdentifier;
        public delegate bool IsLockedUtteranceDelegate(string utteranceIdentifier);
        /// <summary>
        /// While this callback is null, EditorForeground never uses the editing colour.
        /// </summary>
        public static IsLockedUtteranceDelegate IsLockedUtterance;
        /// <summary>
        /// An HTML template for makeHTML. Nothing in the library reads it: Text hands the raw
        /// markup to makeHTMLtoText, so a null here does no harm.
        /// </summary>
        public static string OxkHtmlTemplate;
        /// <summary>
        /// Declared as Object, but every read casts the entry to Dictionary&lt;string, Object&gt;.
        /// Add is the only method that inserts entries, and it accepts only that type.
        /// </summary>
        private List<Object> utteranceList;
#endregion

		public UtteranceContainer()
		{
			utteranceList = new List<Object>();
		}

		/// <summary>
		/// Taken from the first entry, and "" when the list is empty. The setter discards the
		/// value.
		/// </summary>
		public string utteranceIdentifier {
			get {
				if (utteranceList.Count > 0) {
					return (string) (((Dictionary<string, Object>) utteranceList[0])["utteranceIdentifier"]);
				}
				return "";
			}
			set { }
		}
		public DateTime timestamp { get; set; }

		public DateTime endTimestamp { get; set; }

		public string uniqueIdentifier { get; set; }
		
		#region member properties
		public string Name {
            get {
	            return _name;
            }
            set {
	            _name = value;
            }
        }

        public string snr {
            get {
	            return _snr;
            }
            set {
	            _snr = value;
            }
        }

        public string number {
            get {
	            return _number;
            }
            set {
	            _number = value;
            }
        }

        public string rawData {
            get {
	            return _rawData;
            }
            set {
	            _rawData = value;
            }
        }

		/// <summary>
		/// Recomputed on every read, which parses the "oxk" JSON again each time. An empty list
		/// gives "". A single entry with neither "oxk" nor "text" makes the whole result null, even
		/// if other entries have text.
		/// </summary>
		public String Text {
            get {
	            StringBuilder builder = new StringBuilder();
				for (int i = 0; i < utteranceList.Count; i++) {
	                Dictionary<string, Object> item = (Dictionary<string, Object>) utteranceList[i];
					if (item.ContainsKey("oxk")) {
		                
						// The "oxk" value is a JSON string whose "Text" entry holds subtitle
						// markup. It is turned into plain text.
						var oxkTextData = JsonConvert.DeserializeObject<Dictionary<string, Object>>((string) item["oxk"]);
						builder.Append(OxkConverter.makeHTMLtoText((string)(oxkTextData["Text"])));
	                } else if (item.ContainsKey("text")) {
		                builder.Append(item["text"]);
	                } else {
						return null;
	                }
				}

	            return builder.ToString();
            }
            set { }
        }

		/// <summary>
		/// Images get a fixed height of 50. Text utterances get 0 here and -1 from TextHeight.
		/// </summary>
		public int ImageHeight {
			get {
				if (!IsImage) {
					return 0;
				}
				return 50;
			}
		}

		public int TextHeight {
			get {
				if (IsImage)
				{
					return 0;
				}
				return -1;
				
			}
		}

		/// <summary>
		/// Builds a Bitmap only when Text is null, reading "&lt;utteranceIdentifier&gt;.png" from
		/// the image cache of the first entry. Reading all bytes into a MemoryStream first means
		/// the Bitmap does not keep the file open.
		/// </summary>
		public Bitmap Image {
            get {
				if(Text != null)
				{
					return null;
				}
				try
				{
					
					Dictionary<string,object> item = (Dictionary<string, Object>)(utteranceList[0]);

					// The trailing separator makes the prefix check below reject a sibling folder
					// whose name begins with the cache folder's name, and reject any identifier
					// that resolves outside the cache.
					string cacheDirectory = Path.GetFullPath(RoomTalkOperator.ImageCachePath + "\\");
					string imagePath = Path.GetFullPath(RoomTalkOperator.ImageCachePath + "\\" + item["utteranceIdentifier"] + ".png");
					if (!imagePath.StartsWith(cacheDirectory, StringComparison.OrdinalIgnoreCase))
					{
						return null;
					}

					return new Bitmap(new MemoryStream(File.ReadAllBytes(imagePath)));


				}
				catch (System.Exception)
				{
					return null;
				}
			}
            set { }
        }

		public Boolean IsImage {
			get {
				if (Text == null) {
					return true;
				}
				return false;
			}
		}

		public Boolean IsText {
			get {
				if (Text != null) {
					return true;
				}
				return false;
			}
		}

		public string Editor {
            get {
	            return _editor;
            }
            set {
	            _editor = value;
	            OnPropertyChanged();
            }
        }
		#endregion

		#region member methods
		public void Add(Dictionary<string, Object> utterance) {
			this.utteranceList.Add(utterance);
		}

		/// <summary>
		/// Copies every key of the incoming entry onto the first stored entry with the same
		/// identifier. When the same instance is passed, there is nothing to copy. Listeners are
		/// notified even when no entry matched.
		/// </summary>
		public void Update(Dictionary<string, Object> utterance)
		{
			for (int i = 0; i < this.utteranceList.Count; i++) {
				Dictionary<string, Object> item = (Dictionary<string, Object>) this.utteranceList[i];
				if (item["utteranceIdentifier"].Equals(utterance["utteranceIdentifier"])) {
					if (utterance == item) {
						break;
					}
					foreach (string key in utterance.Keys) {
						item[key] = utterance[key];
                    }
					break;
                }
            }
			OnPropertyChanged();
        }

		public string phase { 
			get {
				
				// The phase comes from the most recently added entry, so later updates to earlier
				// entries do not change it.
				return (string)((Dictionary<string, Object>)utteranceList.Last())["phase"];
			}
			set { }
		}
        public SolidBrush Background {
            get {
				// Each read creates a new brush, in the selecting colour only for the container
				// whose identifier matches the shared selection.
				if (currentUtteranceIdentifier != null && currentUtteranceIdentifier.Equals(this.utteranceIdentifier)) {
	                return new SolidBrush(UDTalk_NetworkLibrary.UDTalk_NetworkLib.SelectingBackgroundColor);
				}
	            return new SolidBrush(UDTalk_NetworkLibrary.UDTalk_NetworkLib.BackgroundColor);
            }
            set { }
        }

        public SolidBrush Foreground {
            get {
	            return new SolidBrush(UDTalk_NetworkLibrary.UDTalk_NetworkLib.ForegroundColor);
            }
            set { }
        }

		public SolidBrush EditorForeground {
            get {
				if (IsLockedUtterance != null && IsLockedUtterance.Invoke(this.utteranceIdentifier)) {
		            return new SolidBrush(UDTalk_NetworkLibrary.UDTalk_NetworkLib.EditingColor);
				}
	            return new SolidBrush(UDTalk_NetworkLibrary.UDTalk_NetworkLib.ForegroundColor);
            }
            set { }
        }

        public SolidBrush EditingForeground {
            get {
				// Any phase other than "finalized" or "direct" counts as still being edited and is
				// drawn in the editing colour.
				if(!phase.Equals("finalized") && !phase.Equals("direct"))
				{
					return new SolidBrush(UDTalk_NetworkLibrary.UDTalk_NetworkLib.EditingColor);
				}
				return new SolidBrush(UDTalk_NetworkLibrary.UDTalk_NetworkLib.ForegroundColor);
            }
            set { }
        }
		#endregion

		#region INotifyPropertyChanged members
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Both callers pass no name, so the event carries a null property name, which binding
		/// clients take to mean that all properties have changed.
		/// </summary>
		protected void OnPropertyChanged (string name=null) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion
	}
}
