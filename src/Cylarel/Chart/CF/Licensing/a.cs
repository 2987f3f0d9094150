/*
 * Gets a license for a type by building a LicenseManager from an instance that supplies license
 * keys. MobileLicenseProvider either returns null or throws a LicenseException, depending on
 * allowExceptions, and the exception records the type and instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Licensing.ComponentModel;
internal abstract class LicenseProviderBase{
	public abstract Cylarel.Chart.CF.Licensing.LicenseManager GetLicense(Type type,object instance,bool allowExceptions);
	public LicenseProviderBase(){
	}
}
namespace Cylarel.Chart.CF.Licensing{
	internal class MobileLicenseProvider:LicenseProviderBase{
		public override LicenseManager GetLicense(Type type,object instance,bool allowExceptions){
			LicenseManager result=null;
			// An instance that does not implement ILicenseKeyProvider skips straight to the null
			// result.
			if(instance !=null && instance is ILicenseKeyProvider){
				try{
					result=new LicenseManager(type,(ILicenseKeyProvider)instance);
				}
				catch(Exception ex){
					if(allowExceptions){
						// Keeps only the message of the constructor's exception.
						throw new LicenseException(type,instance,ex.Message);
					}
					result=null;
				}
			}
			// With allowExceptions set, a missing license throws here instead of returning null.
			if(result==null && allowExceptions){
				throw new LicenseException(type,instance,ResourceStrings.ho);
			}
			return result;
		}
	}
}
namespace Cylarel.Chart.CF.Licensing.ComponentModel{
	public class LicenseException:Exception{
		private Type licensedType;
		private object instance;
		public LicenseException():base(ResourceStrings.akg){
		}
		public LicenseException(string message):base(message){
		}
		public LicenseException(Type type,object instance,String message):base(message){
			this.licensedType=type;
			this.instance=instance;
		}
		public Type LicensedType{
			get{
				return this.licensedType;
			}
		}
	}
}
