-- The banks that the gateway sends to; the stand-in banks (SIB, HDFC UPI) are on this machine, started by start.sh
USE pg;
INSERT INTO tblBank (sBankID, sBankName, sBankURL, sReturnURL, bIsActive) VALUES
('101', 'ATOM', 'https://atom.bank.example/paynetz/epi', 'http://127.0.0.1:8080/ResponseAtom.aspx', 1),
('102', 'AXIS', 'https://axis.bank.example/pg', 'http://127.0.0.1:8080/ResponseAxis.aspx', 1),
('103', 'Central Bank of India', 'https://cbi.bank.example/pay', 'http://127.0.0.1:8080/ResponseCBI.aspx', 1),
('104', 'Bank of Baroda', 'https://bob.bank.example/pay', 'http://127.0.0.1:8080/ResponseBOB.aspx', 1),
('105', 'Galvetro', 'https://galvetro.bank.example/pay', 'http://127.0.0.1:8080/ResponseGalvetro.aspx', 1),
('106', 'ING', 'https://ing.bank.example/OSTMRPCWSI', 'http://127.0.0.1:8080/ResultING.aspx', 1),
('107', 'South Indian Bank', 'http://127.0.0.1:8081/sib', 'http://127.0.0.1:8080/ResultSIB.aspx', 1),
('108', 'HDFC UPI', 'http://127.0.0.1:8081/upi/collect', 'http://127.0.0.1:8080/ResultUPIHDFC.aspx', 1),
('109', 'Razorpay UPI', 'https://razorpay.bank.example/upi', 'http://127.0.0.1:8080/ResponseRazorpay.aspx', 1),
('110', 'Closed bank', 'https://closed.bank.example/pay', 'http://127.0.0.1:8080/ResponsePG.aspx', 0);

-- the password is stored encrypted under Web.config's PASSWORD_ENCRYPTION_KEY (CommonMethods.Decrypting)
INSERT INTO tblBankCredentials (sBankID, sUserName, sPassword) VALUES
('106', 'ingpguser', '9pN0n0RgqQETYvGJjl2sxdmZwQNBsmT6okWEMplQKkQ=');
