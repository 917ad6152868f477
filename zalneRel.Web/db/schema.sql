-- Schema of the estimate module's database (SQLite). The start creates the database from this
-- file and sample.sql when it is missing. Dates are stored as text 'yyyy-MM-dd[ HH:mm:ss]'.
DROP TABLE IF EXISTS sysMenuBase;
DROP TABLE IF EXISTS sysMenuUser;
DROP TABLE IF EXISTS codDepart;
DROP TABLE IF EXISTS codPlanCode;
DROP TABLE IF EXISTS oulOutlayCode;
DROP TABLE IF EXISTS cysalinApply;
DROP TABLE IF EXISTS cysalinDecideDtl;
DROP TABLE IF EXISTS cysalinPayDtl;
DROP TABLE IF EXISTS cysalinEstimate;
DROP TABLE IF EXISTS cysalinEstimateOverAgainst;
DROP TABLE IF EXISTS cysalinPayOffset;
DROP TABLE IF EXISTS cysalinOpenEstimateSetting;

CREATE TABLE sysMenuBase (sysMenuID TEXT PRIMARY KEY, sysMenuName TEXT);
-- sysMod: the user's right on the menu ("1" look and edit what is not passed, "2" also pass and any department)
CREATE TABLE sysMenuUser (sysMenuID TEXT, sysUserNo TEXT, sysMod TEXT, PRIMARY KEY (sysMenuID, sysUserNo));
CREATE TABLE codDepart (codDepartNo TEXT PRIMARY KEY, codDepartName TEXT);
CREATE TABLE codPlanCode (codYear INTEGER, codPlanCode TEXT, codPlanName TEXT, PRIMARY KEY (codYear, codPlanCode));
CREATE TABLE oulOutlayCode (oulCodeVer INTEGER, oulOutlayCode TEXT, oulOutlayName TEXT, PRIMARY KEY (oulCodeVer, oulOutlayCode));

CREATE TABLE cysalinApply (
    cysalinYear INTEGER, cysalinApplyNo INTEGER, cysalinApplyWordNum TEXT, cysalinWorkUserNo TEXT,
    cysalinWorkUnitNo TEXT, cysalinTrustSubsidyName TEXT, cysalinMoney NUMERIC, IsInterest TEXT,
    PRIMARY KEY (cysalinYear, cysalinApplyNo));

CREATE TABLE cysalinDecideDtl (
    cysalinYear INTEGER, cysalinApplyNo INTEGER, cysalinApplySeq INTEGER, cysalinDecideNo INTEGER, cysalinDecideSeq INTEGER,
    cysalinDecideDate DATETIME, cysalinPayeeNo TEXT, cysalinPayeeName TEXT, cysalinMoney NUMERIC, cysalinPlanCode TEXT,
    cysalinOutlayYear INTEGER, cysalinOutlayCode TEXT, cysalinBgtKind TEXT, cysalinBgtYear INTEGER, cysalinBgtMonth INTEGER,
    cysalinBgtSourceCode TEXT, cysalinAccKind TEXT, cysalinBizCode TEXT, cysalinBgtDepCode TEXT,
    PRIMARY KEY (cysalinYear, cysalinApplyNo, cysalinApplySeq, cysalinDecideNo, cysalinDecideSeq));

CREATE TABLE cysalinPayDtl (
    cysalinYear INTEGER, cysalinApplyNo INTEGER, cysalinApplySeq INTEGER, cysalinDecideNo INTEGER, cysalinDecideSeq INTEGER,
    cysalinPayNo INTEGER, cysalinPayMoney NUMERIC,
    PRIMARY KEY (cysalinYear, cysalinApplyNo, cysalinApplySeq, cysalinDecideNo, cysalinDecideSeq, cysalinPayNo));

-- zalneRelype: 0 mid-year, 1 year-end; cysalinPassFlag: 1 passed, 0 not
CREATE TABLE cysalinEstimate (
    cysalinYear INTEGER, cysalinApplyNo INTEGER, cysalinApplySeq INTEGER, cysalinDecideNo INTEGER, cysalinDecideSeq INTEGER,
    cysalinEstimateNo INTEGER, zalneRelype TEXT, cysalinBgtKind TEXT, cysalinBgtYear INTEGER, cysalinBgtMonth INTEGER,
    cysalinPayeeNo TEXT, cysalinPayeeName TEXT, cysalinPlanCode TEXT, cysalinOutlayYear INTEGER, cysalinOutlayCode TEXT,
    cysalinBgtSourceCode TEXT, cysalinAccKind TEXT, cysalinBizCode TEXT, cysalinBgtDepCode TEXT, cysalinEstimateMoney NUMERIC,
    cysalinEstimateDate DATETIME, cysalinPassFlag TEXT, cysalinPassDTime DATETIME, cysalinPassUser TEXT,
    cysalinCreateDTime DATETIME, cysalinCreateUser TEXT, cysalinModifyDTime DATETIME, cysalinModifyUser TEXT,
    PRIMARY KEY (cysalinYear, cysalinApplyNo, cysalinApplySeq, cysalinDecideNo, cysalinDecideSeq, cysalinEstimateNo));

CREATE TABLE cysalinEstimateOverAgainst (
    cysalinYear INTEGER, cysalinApplyNo INTEGER, cysalinApplySeq INTEGER, cysalinDecideNo INTEGER, cysalinDecideSeq INTEGER,
    cysalinEstimateNo INTEGER, zalneRelype TEXT, cysalinEstiOverAgainstMoney NUMERIC);

CREATE TABLE cysalinPayOffset (
    cysalinYear INTEGER, cysalinApplyNo INTEGER, cysalinApplySeq INTEGER, cysalinDecideNo INTEGER, cysalinDecideSeq INTEGER,
    cysalinEstimateNo INTEGER, cysalinPayNo INTEGER, cysalinOffsetMoney NUMERIC);

-- IsOpenEstimate: 1 open; IsMidOrLast: 0 mid-year window, 1 year-end window
CREATE TABLE cysalinOpenEstimateSetting (
    cysalinYear INTEGER PRIMARY KEY, IsOpenEstimate TEXT, IsMidOrLast TEXT, cysalinMidYStart DATETIME, cysalinMidYEnd DATETIME,
    cysalinLastYStart DATETIME, cysalinLastYEnd DATETIME);
