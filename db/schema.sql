-- Schema of the tables that the personnel code uses, for the MariaDB stand-in in Oracle mode.
create table C_USER (
  US_CODE varchar2(50) primary key, US_NAME varchar2(100), US_TITLE varchar2(50), US_SEX varchar2(10),
  US_COMPANY varchar2(50), US_TEL varchar2(50), US_FAX varchar2(50), US_MOBILE varchar2(50), US_EMAIL varchar2(100),
  US_ACCOUNT varchar2(50), US_EXPERT varchar2(50), US_IFUPDATE int, US_SIGNIMG varchar2(200), US_SECTION int,
  US_RAISEDATE date, DELETEFLAG int, DELETEID varchar2(50), DELETEDATE date, US_PEROLE_ID varchar2(50),
  US_PEZY_ID varchar2(50), US_DEPARTID varchar2(50), US_DE_NM varchar2(100), US_TM_ID varchar2(50),
  US_TM_NM varchar2(100), US_MEMO varchar2(500), US_DH_BH varchar2(50), US_GK_BH varchar2(50), US_DG_BH varchar2(50),
  US_WAIW int, DISABLED int, US_IFTEMP varchar2(10), US_ANNUALDISPATCH int, US_PHOTO varchar2(10),
  US_CKPWD varchar2(10), RE_SU_ST varchar2(200), VU_IDCARDS varchar2(50), US_AT_ID varchar2(50));
create table T_ACCOUNT (
  ACCOUNT_NAME varchar2(50) primary key, ACCOUNT_COMPANY varchar2(50), ACCOUNT_PASSWORD varchar2(100),
  ACCOUNT_ALIAS varchar2(50), ACCOUNT_FINGERPRINT varchar2(50), ACCOUNT_FINGERBAK varchar2(50), ACCOUNT_EXPIRYDATE date);
create table T_ACCOUNT_GROUP (
  ACCOUNT_NAME varchar2(50), GROUP_NAME varchar2(100), GROUP_COMPANY varchar2(50),
  primary key (ACCOUNT_NAME, GROUP_NAME, GROUP_COMPANY));
create table LU_SD_RO (SD_RO_ID varchar2(50) primary key, SD_RO_DE varchar2(100), COMPANYID varchar2(50));
create table LK_SD_RO (SD_RO_RE_ID varchar2(50) primary key, SD_RO_RO_ID varchar2(50), SD_RO_TY_ID varchar2(50));
create table LK_US_SD_RO (
  US_SD_RE_ID varchar2(50), US_SD_US_ID varchar2(50), US_SD_US_NA varchar2(100), US_SD_RA_ID varchar2(50),
  US_SD_US_DT date, US_SD_RA_DT date, primary key (US_SD_RE_ID, US_SD_US_ID));
create table LK_US_SD_RO_GQL (
  US_SD_RE_ID varchar2(50), US_SD_US_ID varchar2(50), US_SD_US_NA varchar2(100), US_SD_RA_ID varchar2(50),
  US_SD_US_DT date, US_SD_RA_DT date, primary key (US_SD_RE_ID, US_SD_US_ID));
create table LK_US_ZY (
  US_ZY_US_ID varchar2(50), US_ZY_ZY_ID varchar2(50), COMPANYID varchar2(50), primary key (US_ZY_US_ID, US_ZY_ZY_ID, COMPANYID));
create table LK_US_ST (
  US_ST_US_ID varchar2(50), US_ST_ST_ID varchar2(50), COMPANYID varchar2(50), primary key (US_ST_US_ID, US_ST_ST_ID, COMPANYID));
create table LU_SD_TY (LU_CODE varchar2(50) primary key, LU_DESC varchar2(100), COMPANYID varchar2(50));
create table LU_US_TITLE (US_TI_CODE varchar2(50) primary key, US_TI_DESCRIPTION varchar2(100));
create table LU_SA_ZY (LU_CODE varchar2(50), LU_DESC varchar2(100), COMPANYID varchar2(50), primary key (LU_CODE, COMPANYID));
create table LU_PE_RO (PE_RO_ID varchar2(50) primary key, PE_RO_DE varchar2(100), LU_CODE varchar2(50), COMPANYID varchar2(50));
create table LK_WK_MP (WK_MP_ID varchar2(50) primary key, DELETEFLAG int);
-- settings of each company, read by Together.Helper.getConfig_AST
create table T_CONFIG_AST (COMPANYID varchar2(50), AST_KEY varchar2(50), AST_VALUE varchar2(200), primary key (COMPANYID, AST_KEY));
create sequence SEQ_LK_SD_RO start with 1 increment by 1;
