#pragma warning disable 1591

namespace AndroidForm.Droid {
    
    
    /// <summary>
    ///  Kaynakların derleme tarafından üretilmiş başvuruları için Sınıf
    ///  </summary>
    public partial class Resource {

        public class Layout {
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int Tabbar = 2131492864;
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int Toolbar = 2131492865;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class Xml {
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int image_share_filepaths = 2131820544;
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int standalone_badge = 2131820545;
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int standalone_badge_gravity_bottom_end = 2131820546;
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int standalone_badge_gravity_bottom_start = 2131820547;
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int standalone_badge_gravity_top_start = 2131820548;
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int standalone_badge_offset = 2131820549;
            
            // aapt tarafından üretildi. Asla buna dokunmayın...
            public const int xamarin_essentials_fileprovider_file_paths = 2131820550;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
        
        public partial class Styleable {
            
            private Styleable() {
            }
        }
    }
}
#pragma warning restore 1591
