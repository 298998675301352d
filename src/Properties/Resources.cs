namespace LANBEVIO.Properties {
	using System;
	
	
	/// <summary>
	///   Egy erősen típusos erőforrási osztály, lokalizált sztringek keresésére, stb.
	/// </summary>
	// Ezt az osztályt a ResGen eszköz hozta létre a StronglyTypedResourceBuilder segítségével;
	// a ResGen nevű eszköz a ResXFileCodeGenerator eszközt használta a nagyobb szerkezetben, a .resx fájlok használatával.
	// Ha hozzá szeretnének adni vagy eltávolítani egy tagot, szerkeszteniük kell a .resx fájlt a ResGen megismétlésével,
	//  vagy Build Action tulajdonságainak alaphelyzetbe állításával a VisualStudion
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources() {
		}
		
		/// <summary>
		///   Az ebben az osztályban használt, gyorsítótárba tárolt ResourceManager példányt adja vissza.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			// Built lazily on first access without a lock. Concurrent first calls may each build a
			// manager, and the last assignment is kept.
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded resources name, or every lookup fails
					// at runtime.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LANBEVIO.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Felülírja az aktuális szál CurrentUICulture tulajdonságát az összes
		///   erőforrás-kezelés hozzárendelésével, amely az engedélyezett erőforrásokat ezzel az erősen típusos erőforrási osztályalal keresik.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				// Null by default, in which case lookups use the calling thread's
				// CurrentUICulture.
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		/// <summary>
		///   Egy (Bitmap típusú) lokalizált erőforrást keres.
		/// </summary>
		internal static global::System.Drawing.Bitmap Telneno20171 {
			get {
				// A name absent from the resources yields null, so this property then returns null
				// rather than throwing.
				object obj = ResourceManager.GetObject("Telneno20171", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
	}
}
