/// <summary>
/// Fixed strings used by the chart control: settings keys, child keys and XML names of the layout
/// components, messages and formats, and the names and values read by the licence code. Members
/// used together must keep equal values (a setting's register/get/set keys, a child's
/// register/lookup keys, an XML name and the path that finds it again).
/// </summary>
internal static class ResourceStrings
{
	// Layout: axis decoration, tick marks, category list
	internal const string axis_color = "Color";
	internal const string axis_thickness = "Thickness";
	internal const string major_tick = "MajorTick";
	internal const string minor_tick = "MinorTick";
	internal const string axis_title = "Title";
	internal const string axis_label = "Label";
	internal const string tick_length = "Length";
	internal const string tick_thickness = "Thickness";
	internal const string tick_alignment = "TickAlignment";

	// Layout: category and series settings
	internal const string iz = "ShowLabel";
	internal const string ja = "ShowLabel";
	internal const string jb = "ShowLabel";
	internal const string rd = "ChartType";
	internal const string rm = "ChartType";
	internal const string rn = "ChartType";
	internal const string re = "AxisName";
	internal const string rk = "AxisName";
	internal const string rl = "AxisName";
	internal const string rf = "DEFAULT";
	internal const string rg = "Shape";
	internal const string ro = "Shape";
	internal const string rp = "Shape";
	internal const string rh = "RadiusX";
	internal const string rq = "RadiusX";
	internal const string rr = "RadiusX";
	internal const string ri = "RadiusY";
	internal const string rs = "RadiusY";
	internal const string rt = "RadiusY";
	internal const string rj = "Orientation";
	internal const string ru = "Orientation";
	internal const string rv = "Orientation";
	internal const string dimensions_suffix = "List";
	internal const string dim_mode = "LoadMode";

	// Layout: Charts, ControlLayout and theme documents
	internal const string ik = "ControlLayout";
	internal const string iq = "ControlLayout";
	internal const string il = "Charts";
	internal const string fj = "Charts";
	internal const string im = "Chart";
	internal const string io = "LoadMode";
	internal const string ip = "LoadMode";
	internal const string yw = "ControlLayout";
	internal const string fk = "ControlLayout";
	internal const string yx = "Titles";
	internal const string zb = "Titles";
	internal const string yy = "Titles";
	internal const string yz = "Footers";
	internal const string zc = "Footers";
	internal const string za = "Footers";
	internal const string fh = "LoadMode";
	internal const string fi = "LoadMode";
	internal const string fl = "/Charts";
	internal const string fm = "LoadMode";
	internal const string fn = "Override";
	internal const string fo = "/Charts/ControlLayout";
	internal const string fp = "LoadMode";
	internal const string fq = "Override";
	internal const string cp = "LoadMode";
	internal const string cq = "LoadMode";
	internal const string cr = "LoadMode";
	internal const string cs = "LoadMode";

	// Layout: ChartSettings
	internal const string ChartSettingsChildSectionName = "Chart";
	internal const string ChartTypePropertyName = "ChartType";
	internal const string ChartTypePropertyTypeName = "ChartType";
	internal const string ChartTypePropertyChangedName = "ChartType";
	internal const string LocationChildTypeName = "Location";
	internal const string LocationChildLookupName = "Location";
	internal const string LocationChildName = "Location";
	internal const string ChartSizeChildTypeName = "Size";
	internal const string ChartSizeChildLookupName = "Size";
	internal const string ChartSizeChildName = "Size";
	internal const string CategoryListChildTypeName = "CategoryList";
	internal const string CategoryListChildLookupName = "CategoryList";
	internal const string SeriesListChildTypeName = "SeriesList";
	internal const string SeriesListChildLookupName = "SeriesList";
	internal const string ValueAxisListChildTypeName = "ValueAxisList";
	internal const string ValueAxisListChildLookupName = "ValueAxisList";
	internal const string LegendChildTypeName = "Legend";
	internal const string LegendChildLookupName = "Legend";
	internal const string RectangularAreaChildTypeName = "PlotArea";
	internal const string PlotAreaChildLookupName = "PlotArea";
	internal const string PlotAreaChildName = "PlotArea";
	internal const string ReferenceGridChildTypeName = "ReferenceGrid";
	internal const string ReferenceGridChildLookupName = "ReferenceGrid";
	internal const string ElementChildTypeName = "Element";
	internal const string ElementChildLookupName = "Element";
	internal const string ChartSpecificChildTypeName = "ChartSpecific";
	internal const string ChartSpecificChildLookupName = "ChartSpecific";
	internal const string AnnotationListChildTypeName = "AnnotationList";
	internal const string AnnotationListChildLookupName = "AnnotationList";
	internal const string zd = "AnnotationList";
	internal const string ze = "annotation";

	// Layout: legend
	internal const string akh = "Legend";
	internal const string aki = "Placement";
	internal const string akn = "Placement";
	internal const string ako = "Placement";
	internal const string akj = "Rows";
	internal const string akp = "Rows";
	internal const string akq = "Rows";
	internal const string akk = "Columns";
	internal const string akr = "Columns";
	internal const string aks = "Columns";
	internal const string akl = "Location";
	internal const string akt = "Location";
	internal const string akm = "Location";

	// Layout: reference grid, bands and line styles
	internal const string gm = "ReferenceGrid";
	internal const string ga = "VerticalBands";
	internal const string gn = "VerticalBands";
	internal const string gb = "VerticalBands";
	internal const string gc = "VerticalMajor";
	internal const string go = "VerticalMajor";
	internal const string gd = "VerticalMajor";
	internal const string ge = "VerticalMinor";
	internal const string gp = "VerticalMinor";
	internal const string gf = "VerticalMinor";
	internal const string gg = "HorizontalBands";
	internal const string gq = "HorizontalBands";
	internal const string gh = "HorizontalBands";
	internal const string gi = "HorizontalMajor";
	internal const string gr = "HorizontalMajor";
	internal const string gj = "HorizontalMajor";
	internal const string gk = "HorizontalMinor";
	internal const string gs = "HorizontalMinor";
	internal const string gl = "HorizontalMinor";
	internal const string tp = "Bands";
	internal const string tq = "Band";
	internal const string BandElementName = "Band";
	internal const string MinRegister = "Min";
	internal const string MinGet = "Min";
	internal const string MinSet = "Min";
	internal const string MaxRegister = "Max";
	internal const string MaxGet = "Max";
	internal const string MaxSet = "Max";
	internal const string wj = "LineStyle";
	internal const string wk = "Color";
	internal const string wn = "Color";
	internal const string wo = "Color";
	internal const string wl = "Thickness";
	internal const string wp = "Thickness";
	internal const string wq = "Thickness";
	internal const string wm = "DashStyle";
	internal const string wr = "DashStyle";
	internal const string ws = "DashStyle";

	// Layout: values set on Fill, FormattedData and ValueAxis settings from outside
	internal const string xd = "Color";
	internal const string xg = "Color";
	internal const string xi = "Color";
	internal const string xj = "Color";
	internal const string FillColorAttribute = "Color";
	internal const string LegendColorClear = "Color";
	internal const string LegendColorRestore = "Color";
	internal const string LegendBorderWidthClear = "BorderWidth";
	internal const string LegendBorderWidthRestore = "BorderWidth";
	internal const string jc = "Data";
	internal const string CategoryLabelFormat = "Data";
	internal const string ChartGroupLabelFormat = "Data";
	internal const string label_value = "Data";
	internal const string LabelValue = "Data";
	internal const string LegendTextInit = "Data";
	internal const string LegendText = "Data";
	internal const string VerticalOrientationProperty = "Orientation";
	internal const string HorizontalOrientationProperty = "Orientation";

	// Layout: chart specific settings
	internal const string PieElementName = "Pie";
	internal const string MinAngleRegister = "MinAngle";
	internal const string MinAngleGet = "MinAngle";
	internal const string MinAngleSet = "MinAngle";
	internal const string PyramidElement = "Pyramid";
	internal const string PyramidMinHeightAttribute = "MinHeight";
	internal const string BubbleElementName = "Bubble";
	internal const string MinRadiusRegister = "MinRadius";
	internal const string MinRadiusGet = "MinRadius";
	internal const string MinRadiusSet = "MinRadius";
	internal const string MaxRadiusRegister = "MaxRadius";
	internal const string MaxRadiusGet = "MaxRadius";
	internal const string MaxRadiusSet = "MaxRadius";
	internal const string LineElementName = "Line";
	internal const string AreaElementName = "Area";
	internal const string FinancialElementName = "Financial";
	internal const string SeriesLowRegister = "SeriesLow";
	internal const string SeriesLowGet = "SeriesLow";
	internal const string SeriesLowSet = "SeriesLow";
	internal const string SeriesOpenRegister = "SeriesOpen";
	internal const string SeriesOpenGet = "SeriesOpen";
	internal const string SeriesOpenSet = "SeriesOpen";
	internal const string SeriesCloseRegister = "SeriesClose";
	internal const string SeriesCloseGet = "SeriesClose";
	internal const string SeriesCloseSet = "SeriesClose";
	internal const string SeriesHighRegister = "SeriesHigh";
	internal const string SeriesHighGet = "SeriesHigh";
	internal const string SeriesHighSet = "SeriesHigh";
	internal const string FinancialBarElementName = "FinancialBar";
	internal const string ColorRegister = "Color";
	internal const string ColorGet = "Color";
	internal const string ColorSet = "Color";
	internal const string ThicknessRegister = "Thickness";
	internal const string ThicknessGet = "Thickness";
	internal const string ThicknessSet = "Thickness";
	internal const string JapaneseCandlestickElement = "JapaneseCandlestick";
	internal const string JapaneseCandlestickShadowColorAttribute = "ShadowColor";
	internal const string JapaneseCandlestickShadowThicknessAttribute = "ShadowThickness";
	internal const string JapaneseCandlestickWhiteFillElement = "WhiteFill";
	internal const string JapaneseCandlestickBlackFillElement = "BlackFill";
	internal const string ToolboxDescription_JapaneseCandlestickFillWhiteIncreasingBars = "WhiteFill";
	internal const string ToolboxDescription_JapaneseCandlestickFillBlackDecreasingBars = "BlackFill";
	internal const string KagiXmlElement = "Kagi";
	internal const string KagiThickColorProperty = "ThickColor";
	internal const string KagiThickColorGetKey = "ThickColor";
	internal const string KagiThickColorSetKey = "ThickColor";
	internal const string KagiThinColorProperty = "ThinColor";
	internal const string KagiThinColorGetKey = "ThinColor";
	internal const string KagiThinColorSetKey = "ThinColor";
	internal const string KagiReversalAmountProperty = "ReversalAmount";
	internal const string KagiReversalAmountGetKey = "ReversalAmount";
	internal const string KagiReversalAmountSetKey = "ReversalAmount";
	internal const string KagiIsPercentageProperty = "IsPercentage";
	internal const string KagiIsPercentageGetKey = "IsPercentage";
	internal const string KagiIsPercentageSetKey = "IsPercentage";
	internal const string xh = "Renko";
	internal const string xa = "BoxSize";
	internal const string xk = "BoxSize";
	internal const string xl = "BoxSize";
	internal const string xb = "WhiteFill";
	internal const string xm = "WhiteFill";
	internal const string xc = "WhiteFill";
	internal const string xe = "BlackFill";
	internal const string xn = "BlackFill";
	internal const string xf = "BlackFill";

	// Layout: change notification names
	internal const string fg = "Theme";
	internal const string ir = "Charts";
	internal const string it = "Charts";
	internal const string zf = "AnnotationList";
	internal const string zg = "AnnotationList";
	internal const string ValueAxisListChanged = "ValueAxisList";
	internal const string ValueAxisListRemoved = "ValueAxisList";
	internal const string DataSourceChildSetChanged = "Data";

	// Layout: exception parameter names and messages
	internal const string cn = "name";
	internal const string co = " is not a child of this layout component.";
	internal const string Default = "defaultValue";
	internal const string Value = "value";
	internal const string ant = "index";

	// Value axes: all of these name the default axis (ValueAxis.DEFAULT_AXIS)
	internal const string hb = "DEFAULT";
	internal const string hd = "DEFAULT";
	internal const string he = "DEFAULT";
	internal const string hf = "DEFAULT";
	internal const string hg = "DEFAULT";
	internal const string hh = "DEFAULT";
	internal const string hi = "DEFAULT";
	internal const string AutoOrientedAxisName = "DEFAULT";
	internal const string HorizontalMainAxisName = "DEFAULT";
	internal const string VerticalMainAxisName = "DEFAULT";

	// Rendering and data
	internal const string hc = ",";
	internal const string LegendSymbolSample = "A";
	internal const string StrScaleValInvalidException = "The scale maximum ({0}) must be greater than the scale minimum ({1}).";
	internal const string TickDblformat = "1";
	internal const string TickSmallDblformat = "0.";
	internal const string StrDecimalFormat = "0";
	internal const string TickLastFormat = "1";
	internal const string DimensionNameFormat = "{0} {1}";
	internal const string SharpSign = "#";
	internal const string LeftZeroHexFormat = "X2";

	// Chart control
	internal const string fr = "Theme files (*.xml)|*.xml|All files (*.*)|*.*";
	internal const string fs = "Cylarel.Chart.CF.lic";
	internal const string ft = "Cylarel.Chart.CF.lic";
	internal const string fv = "m_oPictureBox";
	internal const string fw = "ChartControl";
	internal const string fx = "Cylarel.Chart.CF.key";

	// Licence enforcement (editions, watermark)
	internal const string PublicKeyValidationExceptionMessage = "Illegal use of the Cylarel.Chart component.\n";
	internal const string UserDataValidationExceptionMessage = "Illegal use of the Cylarel.Chart component.\nWrong User Data: ";
	internal const string ProductIsNotLicensedMessage = "Illegal use of the Cylarel.Chart component.\nEmpty User Data. Unlock Key: ";
	internal const string GanttEditionCode = "GE";
	internal const string OhlcEditionCode = "OE";
	internal const string ValidChartTypesForGantt = "Bar,BarStacked,RangeColumn";
	internal const string ValidChartTypesForOHLC = "FinancialBar,JapaneseCandlestick";
	internal const string ProductEvaluationLockedFor = "Chart type {0} is not allowed for that license type!";
	internal const string ProductEvaluationExpiredFor = "Chart type {0} is not allowed for that license type!";
	internal const string PreprocessChartTypeParameterName = "ChartType";
	internal const string PostprocessChartTypeParameterName = "ChartType";
	internal const string EvaluationModeMessage = "Cylarel.Chart for CF\nEvaluation";
	internal const string EvaluationFont = "Arial";

	// Licence provider, exceptions and validator report
	internal const string akg = "The component could not be granted a valid license.";
	internal const string ho = "No valid license could be created for this component.";
	internal const string StrInvalidInfo = "License check '{0}' failed ({1}). Value found: '{2}'. {3}";
	internal const string StrExceptionInfo = "License check '{0}' failed with an error. {1}\n{2}";

	// Licence: device identifier
	internal const string DeviceIdNotSupported = "IOCTL_HAL_GET_DEVICEID is not supported on this device";
	internal const string DeviceIdError = "Unexpected error";
	internal const string DeviceIdPresetFormat = "{0:X2}";
	internal const string DeviceIdPlatformFormat = "{0:X2}";
	internal const string DeviceIdSeparator = "-";

	// Licence: validator rule names and environment texts
	internal const string CompanyMismatchMessage = "Company";
	internal const string ProductNameMismatchMessage = "Product";
	internal const string VersionMismatchMessage = "Version";
	internal const string LongDateFormatMismatchMessage = "Organization Name";
	internal const string LocaleMismatchMessage = "Owner Name";
	internal const string CoresCountMessage = "CPU Number";
	internal const string DeviceIDMessage = "Computer System";
	internal const string HashMismatchMessage = "Unlock Key";
	internal const string HashMissingMessage = "Unlock Key";
	internal const string UnlockKeyFormatMessage = "Unlock Key";
	internal const string UnlockKeyValidationMessage = "Unlock Key";
	internal const string ActivationNotSignedMessage = "Activation Key";
	internal const string ActivationValidationMessage = "Activation Key";
	internal const string ActivationFormatMessage = "Activation Key";
	internal const string CollectionIDMessage = "Attribute Value";
	internal const string SystemInfoMismatchMessage = "System Info";
	internal const string ExpirationMessage = "Subscription Date";
	internal const string DateLimitationMessage = "Subscription Days";
	internal const string AvailableChannelCountMessage = "ConcurrentInstances";
	internal const string LicensingDescription = "ProductDescription";
	internal const string UnlockKeyTitle = "Unlock key";
	internal const string ActivationKeyTitle = "Activation key";
	internal const string PublicKeyTitle = "Signature missed.";
	internal const string Period = ".";

	// Licence: validator exception messages and parameter names
	internal const string NoProductConditionMessage = "Your license file has invalid format.";
	internal const string ProductIDEncryptionMessage = "Couldn't get Product ID";
	internal const string SystemInfoEncryptionMessage = "Couldn't get System Information";
	internal const string AssemblyNameMismatchMessage = "Illegal licensed assembly.";
	internal const string AssemblyNameMessage = "LicensedAssembly";
	internal const string UnknownEncryptionMessage = "ILicenseKeyProvider.ServiceIndex";

	// Licence: XPath expressions into the licence document
	internal const string ProductConditionPath = "//Format";
	internal const string ProductIDPath = "//Format[@Attribute='UnlockKey']";
	internal const string ProductConditionsPath = "//ProductDescription";
	internal const string LicensingAssemblyPath = "//ProductDescription";
	internal const string LicenseCompanyPath = "//ProductDescription";
	internal const string LicenseProductNamePath = "//ProductDescription";
	internal const string LicenseVersionPath = "//ProductDescription";
	internal const string EncryptionSettingsPath = "//ProductDescription";
	internal const string KeyFormatPath = "//ProductDescription";
	internal const string ReleaseYearPath = "//ProductDescription";
	internal const string CallerCompanyPath = "//Customer";
	internal const string CallerProductNamePath = "//Customer";
	internal const string CallerVersionPath = "//Customer";
	internal const string LongDateFormatPath = "//Customer";
	internal const string LocalePath = "//Customer";
	internal const string CoresCountPath = "//Customer";
	internal const string SystemInfoPath = "//Customer";
	internal const string ExpirationDatePath = "//Customer";
	internal const string DateLimitationPath = "//Customer";
	internal const string PingInPingOutPath = "//Customer";
	internal const string PingingOutPath = "//Customer";
	internal const string MultiVersionPath = "//Customer";
	internal const string ConstantEvaluationPath = "//Customer";
	internal const string ConstantActivationPath = "//Customer";
	internal const string ActivationKeyPath = "//Customer";
	internal const string DeviceIDPath = "//ComputerSystem";
	internal const string DeviceIDElementName = "ComputerSystem";

	// Licence: attributes of the licence document
	internal const string ConditionNameAttr = "Attribute";
	internal const string ProductIdTitle = "ActivationKey";
	internal const string CheckNameAttr = "Validator";
	internal const string FailureMessageAttr = "Attribute";
	internal const string IsEvaluationAttr = "Attribute";
	internal const string TrueValue = "UnlockKey";
	internal const string LicenseCompanyAttr = "Company";
	internal const string LicenseProductNameAttr = "Name";
	internal const string LicenseVersionAttr = "Version";
	internal const string CallerCompanyAttr = "CompanyName";
	internal const string CallerProductNameAttr = "Product";
	internal const string CallerVersionAttr = "Version";
	internal const string FullNameAttr = "AssemblyQName";
	internal const string LongDateFormatAttr = "OrganizationName";
	internal const string LocaleAttr = "OwnerName";
	internal const string CoresCountAttr = "CPUs";
	internal const string SystemInfoAttr = "SystemInfo";
	internal const string UserDataAttr = "UKM";
	internal const string ValueAttr = "UnlockKey";
	internal const string CopyOfValueAttr = "UnlockKey";
	internal const string EncryptedValueAttr = "UnlockKey";
	internal const string SaveEvaluationAttr = "UnlockKey";
	internal const string ValidOnlyAttr = "IsEvaluation";
	internal const string ExpiredAttr = "IsEvaluation";
	internal const string GracePeriodDaysOfPublicationAttr = "ExpirationDates";
	internal const string InitialSystemDateAttr = "ExpirationDate";
	internal const string LastKnownExecutionDateAttr = "LastRun";
	internal const string LastDateAttr = "SubscriptionDate";
	internal const string LimitInDaysAttr = "SubscriptionDays";
	internal const string FirstRunDateAttr = "StartDate";
	internal const string AvailableChannelCountAttr = "ConcurrentInstances";
	internal const string TimeoutAttr = "UdpResponceTimeout";
	internal const string AddressAttr = "UdpBroadcastAddress";
	internal const string PortNumberAttr = "UdpPort";
	internal const string ReleaseYearAttr = "LicenseID";
	internal const string KeyFormatAttr = "LicenseID";
	internal const string MultiVersionAttr = "CustomerID";
	internal const string MultiVersionSkuAttr = "PurchaseID";
	internal const string FixedReleaseYearAttr = "LicenseID";

	// Licence: product ID, system info and unlock/activation key text
	internal const string ShortDateFormat = "s";
	internal const string DefaultAssemblyVersionFormat = "1.1.1.1";
	internal const string LicenseManagerVersion = "UK:";
	internal const string KeySeparator = ":";
	internal const string ExternalVersion = "CI:";
	internal const string ExternalMultiVersionSeparator = ":";
	internal const string ExternalSeparator = ":";
	internal const string SystemInfoSeparator = ":";
	internal const string ProductIDByteFormat = "X2";
	internal const string SystemInfoByteFormat = "X2";
	internal const string ProductIDSeparator = "-";
	internal const string GroupLengthMarker = "{G";
	internal const string KeyGroupDelimiter = "-";
	internal const string HyphenDelimiter = "-";
	internal const string HyphenUnicodeDelimiter = "-";
	internal const string PhoneFormatDelimiter = "-";

	// Licence: keys, signatures and encryption settings
	internal const string SignedHashPath = "//Signature";
	internal const string EncryptedHashPath = "//Signature2";
	internal const string KeyPath = "XML/RSAKeyValue";
	internal const string ActivationPublicKeyPath = "XML/RSAKeyValue";
	internal const string HashAlgorithmName = "SHA1";
	internal const string InitializationVectorAttr = "IV";
	internal const string InitializationKeyAttr = "Key";
	internal const string RsaDPath = "D";
	internal const string RsaDPPath = "DP";
	internal const string RsaDQPath = "DQ";
	internal const string RsaExponentPath = "Exponent";
	internal const string RsaInverseQPath = "InverseQ";
	internal const string RsaModulusPath = "Modulus";
	internal const string RsaPPath = "P";
	internal const string RsaQPath = "Q";
	internal const string DsigPrefix = "def";
	internal const string DsigNamespace = "http://www.w3.org/2000/09/xmldsig#";
	internal const string SignaturePath = "//def:Signature/def:SignedInfo/def:Reference";
	internal const string SignatureValuePath = "def:DigestValue";
	internal const string UriAttr = "URI";
	internal const string UriReferencePrefix = "#";
	internal const string IdXPathFormat = "//def:Object[@Id='{0}']";

	// Licence: registry
	internal const string LicenseManagerRegistryKey = "CLSID";
	internal const string ClockRegistryPath = "ControlPanel\\Owner";
	internal const string InternationalRegistryPath = "ControlPanel\\Owner";
	internal const string LongDateFormatValueName = "Owner";
	internal const string LocaleValueName = "Name";
	internal const string RegistryPathSeparator = "\\";

	// Licence: instance counting over UDP
	internal const string AssemblyFullNameAttr = "Assembly";
	internal const string MessageCodeAttr = "Type";
	internal const string PingMessageCode = "GetInstanceCount";
	internal const string HelloMessageCode = "GetInstanceCount";
	internal const string ThanksMessageCode = "SetInstanceCount";
	internal const string ByeMessageCode = "Dispose";
}
