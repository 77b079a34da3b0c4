/*
 * Holds the title, kind, stage and version-source type that describe a product for the information
 * window. The stage is Trial unless another value is passed to the four-argument constructor.
 * Nothing here sets the beta flag, so IsBetaVersion stays false, and only Kind can change after
 * construction.
 */
using System;

namespace DevExpress.Utils.About {
	public class ProductInfo {
		bool isBetaVersion;
		string title;
		ProductKind kind;
		Type versionType;
		public ProductInfo(string title, Type versionType) : this(title, versionType, ProductKind.Default) { }
		ProductInfoStage stage = ProductInfoStage.Trial;
		public ProductInfo(string title, Type versionType, ProductKind kind, ProductInfoStage stage) { 
			this.stage = stage;
			this.title = title;
			this.kind = kind;
			this.versionType = versionType; 
		}
		public ProductInfo(string title, Type versionType, ProductKind kind) : this(title, versionType, kind, ProductInfoStage.Trial) { }
		public bool IsBetaVersion { get { return isBetaVersion; } }
		public string Title { get { return title; } }
		public ProductKind Kind { get { return kind; } set { kind = value; } }
		public Type VersionType { get { return versionType; } }
		public ProductInfoStage Stage { get { return stage; } }
	}	
}
